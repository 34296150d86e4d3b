/*
 * Applies spawner-wide limb settings to each object that a ZombieMainSpawner on this object
 * reports as spawned. needDetach is overwritten on every spawn; each limb's chance changes only
 * when its override toggle is on.
 */
using UnityEngine;
using ZombieSpawner;

public class OverrideLimbDetacher : MonoBehaviour
{

    private ZombieMainSpawner zombieMainSpawner;


    /// <summary>
    /// Copied to every spawned LimbDetacher; when false, all chances are also left untouched.
    /// </summary>
    [SerializeField] private bool m_NeedDetachLimbs = true;

    [Header("Left arm")]
    [SerializeField] private bool m_NeedOverrideChancePercentLArm = false;
    [SerializeField] public float m_ChancePercentLArm = 100f;

    [Header("Right arm")]
    [SerializeField] private bool m_NeedOverrideChancePercentRArm = false;
    [SerializeField] public float m_ChancePercentRArm = 100f;

    [Header("Left leg")]
    [SerializeField] private bool m_NeedOverrideChancePercentLLeg = false;
    [SerializeField] public float m_ChancePercentLLeg = 100f;

    [Header("Right leg")]
    [SerializeField] private bool m_NeedOverrideChancePercentRLeg = false;
    [SerializeField] public float m_ChancePercentRLeg = 100f;

    [Header("Head")]
    [SerializeField] private bool m_NeedOverrideChancePercentHead = false; 
    [SerializeField] public float m_ChancePercentHead = 100f;


    private void Awake()
    {
        zombieMainSpawner = GetComponent<ZombieMainSpawner>();
        if (zombieMainSpawner != null)
        {
            zombieMainSpawner.THISISSPAAAAAAAAWN += ZombieMainSpawner_THISISSPAAAAAAAAWN;
        }

    }

    /// <summary>
    /// Runs once per spawned object and skips objects without a LimbDetacher. Chances are written
    /// only when detaching is on, so characters with it off keep their prefab values. Example: with
    /// only the left-leg toggle on and the value 30, each spawn gets chancePercentLLeg 30 and keeps
    /// its other chances.
    /// </summary>
    private void ZombieMainSpawner_THISISSPAAAAAAAAWN(GameObject obj)
    {
        LimbDetacher limbDetacher = obj.GetComponent<LimbDetacher> ();

        if(limbDetacher != null)
        {
            limbDetacher.needDetach = m_NeedDetachLimbs;

            if (limbDetacher.needDetach) {
                if (m_NeedOverrideChancePercentLArm == true) {
                    limbDetacher.chancePercentLArm = m_ChancePercentLArm;
                }

                if (m_NeedOverrideChancePercentRArm == true) {
                    limbDetacher.chancePercentRArm = m_ChancePercentRArm;
                }

                if (m_NeedOverrideChancePercentLLeg == true) {
                    limbDetacher.chancePercentLLeg = m_ChancePercentLLeg;
                }

                if (m_NeedOverrideChancePercentRLeg == true) {
                    limbDetacher.chancePercentRLeg = m_ChancePercentRLeg;
                }

                if (m_NeedOverrideChancePercentHead == true) {
                    limbDetacher.chancePercentHead = m_ChancePercentHead;
                }
            }
        }

    }
}
