/*
 * Replaces this placeholder with an instance of reference. Start creates it at this position with
 * zero rotation under the same parent, optionally registers it as a gold monster, and copies
 * creeper settings onto it. It then sets the monster up to be killed by cars and destroys the
 * placeholder. Without a reference nothing happens and the placeholder stays.
 */
using UnityEngine;
using PrilaVan;

public class OverrideMonsterHierarchy : MonoBehaviour
{
    [SerializeField]
    private GameObject reference;

    [Header("GoldMonster")]
    public bool isGoldMonster = false;

    [Header("creeper")]
    public bool overrideCreeper = false;
    public bool creeperBoomWithoutDelay = false;
    public float creeperBoomDelay = 1.2f;
    public float creeperBoomDictance = 3;

    [SerializeField]
    private float maxVehicleSpeed = 20;

    private void Start()
    {
        if (reference)
        {

            GameObject newMonster = Instantiate(reference, transform.position, TransUtil.RotZero);
            newMonster.transform.parent = transform.parent;

            // Gold
            if (isGoldMonster)
            {
                IGoldMonster gb = GoldMonstersController.GetGoldBehaviour();
                LifeControl lc = newMonster.GetComponent<LifeControl>();

                // Registration needs both a gold behaviour and a LifeControl on the new monster;
                // otherwise it is skipped.
                if (gb != null && lc != null)
                {
                    gb.RegisterGold(lc);
                }
            }

            // Creeper
            if (overrideCreeper)
            {
                McLifeMover cr = newMonster.GetComponent<McLifeMover>();
                if (cr != null)
                {
                    cr.creeperBoomWithoutDelay = creeperBoomWithoutDelay;
                    cr.creeperBoomDelay = creeperBoomDelay;
                    cr.creeperBoomDictance = creeperBoomDictance;
                }
            }

            // Layers and Trigger
            newMonster.layer = LayerMask.NameToLayer("MonsterCollision");

            // The kinematic rigidbody and trigger collider let MonsterDeadFromCarTrigger's
            // OnTriggerEnter fire on car contact instead of a physical collision; maxVehicleSpeed
            // becomes its kill threshold in km/h.
            Rigidbody rb = newMonster.GetComponent<Rigidbody>();
            if (rb != null) rb.isKinematic = true;

            Collider col = newMonster.GetComponent<Collider>();
            if (col != null) col.isTrigger = true;

            MonsterDeadFromCarTrigger tr = newMonster.AddComponent<MonsterDeadFromCarTrigger>();
            tr.maxVehicleSpeed = maxVehicleSpeed;

            var ls = newMonster.GetComponentsInChildren<CharacterLimb>();
            for (int i = 0; i < ls.Length; i++)
            {
                ls[i].gameObject.layer = 10;
            }

            // Destroy
            Destroy(this.gameObject);
        }
    }

}
