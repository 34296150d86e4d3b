/*
 * Swaps a character's attached body parts for separate physics pieces when they are hit, torn off
 * by a caller, or the character dies to a vehicle. Awake hooks each CharacterLimb's OnHit to a
 * per-part handler, hides the loose pieces and caches their rigidbodies. Each handler funnels into
 * DetachLimb, which rolls the part's chance, hides the original, places and pushes the loose
 * piece, and schedules it to be hidden after deactiveDelay seconds. Per-arm and per-leg flags let
 * each limb come off once per enable and drive the combined events. OnEnable restores parts and
 * speed; OnDisable hides loose pieces and stops pending timers.
 */
using System;
using System.Collections;
using UnityEngine;

public class LimbDetacher : MonoBehaviour
{
    /// <summary>
    /// Built once in the first OnEnable from deactiveDelay and shared by every DeactiveLimb;
    /// changing deactiveDelay after that has no effect.
    /// </summary>
    private YieldInstruction deactiveDelayYield;

    /// <summary>
    /// Master switch read by every hit handler, DetachLimb, both public tear-off methods and the
    /// death hook; when false nothing comes off. OverrideLimbDetacher overwrites it on spawn.
    /// </summary>
    public bool needDetach = true;

    /// <summary>
    /// Seconds a loose piece stays visible before DeactiveLimb hides it.
    /// </summary>
    [SerializeField] private float deactiveDelay = 5f;

    /// <summary>
    /// Per-part chance in percent, used by DetachLimb; public so OverrideLimbDetacher can replace
    /// it per spawn.
    /// </summary>
    [SerializeField] public float chancePercentLArm = 100f;
    [SerializeField] public float chancePercentRArm = 100f;
    [SerializeField] public float chancePercentLLeg = 100f;
    [SerializeField] public float chancePercentRLeg = 100f;
    [SerializeField] public float chancePercentHead = 100f;


    /// <summary>
    /// Per-part events are held back while canInvokeEvents is false; OnDisassembly is raised by
    /// DisassemleNpc regardless.
    /// </summary>
    public event Action OnHeadDetach;
    public event Action OnArmDetach;
    public event Action OnAllArmsDetach;
    public event Action OnLegDetach;
    public event Action OnAllLegsDetach;
    public event Action OnDisassembly;
    public event Action OnAllArmsAndAllLegsDetach;

    /// <summary>
    /// Movement component whose Speed is halved for each lost leg.
    /// </summary>
    private McLifeMover mover;

    /// <summary>
    /// Each part group holds the attached part, the hit colliders that report OnHit for it, and a
    /// loose copy with a Rigidbody that is shown when the part comes off.
    /// </summary>
    [Header("Левая рука")]
    [SerializeField] private GameObject leftHand = null;
    [SerializeField] private CharacterLimb[] leftHandLimbs = null;
    [SerializeField] private GameObject detachedLeftHand = null;
    private Rigidbody detachedLeftHandRB;

    [Header("Правая рука")]
    [SerializeField] private GameObject rightHand = null;
    [SerializeField] private CharacterLimb[] rightHandLimbs = null;
    [SerializeField] private GameObject detachedRightHand = null;
    private Rigidbody detachedRightHandRB;

    [Header("Левая нога")]
    [SerializeField] private GameObject leftLeg = null;
    [SerializeField] private CharacterLimb[] leftLegLimbs = null;
    [SerializeField] private GameObject detachedLeftLeg = null;
    private Rigidbody detachedLeftLegRB;

    [Header("Правая нога")]
    [SerializeField] private GameObject rightLeg = null;
    [SerializeField] private CharacterLimb[] rightLegLimbs = null;
    [SerializeField] private GameObject detachedRightLeg = null;
    private Rigidbody detachedRightLegRB;

    [Header("Голова")]
    [SerializeField] private GameObject head = null;
    [SerializeField] private CharacterLimb HeadLimb = null;
    [SerializeField] private GameObject detachedHead = null;
    private Rigidbody detachedHeadRB;

    [Header("Туловище")]
    [SerializeField] private GameObject body = null;
    [SerializeField] private GameObject detachedBody = null;
    private Rigidbody detachedBodyRB;


    /// <summary>
    /// Centers of mass given to the loose pieces' rigidbodies in Awake, in each rigidbody's local
    /// space.
    /// </summary>
    [Header("Данные для инициализации")]

    [SerializeField] private Vector3 leftHandCOM;
    [SerializeField] private Vector3 rightHandCOM;

    [SerializeField] private Vector3 leftLegCOM;
    [SerializeField] private Vector3 rightLegCOM;

    [SerializeField] private Vector3 headCOM;
    [SerializeField] private Vector3 bodyCOM;

    private LifeControl curLifeControl;

    /// <summary>
    /// Cleared by DisassemleNpc so a full breakup does not also fire the per-limb events; set again
    /// only in OnEnable.
    /// </summary>
    private bool canInvokeEvents;

    /// <summary>
    /// Set when a limb comes off and cleared by ResetBools; they block a second detach of the same
    /// limb and decide the all-arms, all-legs and all-four events. Head and body are not tracked
    /// here.
    /// </summary>
    private bool LHdetached;
    private bool RHdetached;
    private bool LLdetached;
    private bool RLdetached;

    /// <summary>
    /// Baseline Speed read in Awake, so the halving done by the leg handlers is undone on the next
    /// enable.
    /// </summary>
    private float tempSpeed;

    private void ResetBools()
    {
        LHdetached = false;
        RHdetached = false;
        LLdetached = false;
        RLdetached = false;
    }

    private void Awake()
    {
        // Every collider in a group routes to the same handler, so a hit on any of them can take
        // the whole limb. Subscriptions are made once and survive disable and re-enable.
        if (leftHandLimbs != null)
            for (int Count = 0; Count < leftHandLimbs.Length; Count++)
                leftHandLimbs[Count].OnHit += _LeftArmLimbDetach;

        if (rightHandLimbs != null)
            for (int Count = 0; Count < rightHandLimbs.Length; Count++)
                rightHandLimbs[Count].OnHit += _RightArmLimbDetach;

        if (leftLegLimbs != null)
            for (int Count = 0; Count < leftLegLimbs.Length; Count++)
                leftLegLimbs[Count].OnHit += _LeftLegLimbDetach;

        if (rightLegLimbs != null)
            for (int Count = 0; Count < rightLegLimbs.Length; Count++)
                rightLegLimbs[Count].OnHit += _RightLegLimbDetach;

        if (HeadLimb != null)
            HeadLimb.OnHit += _HeadLimbDetach;

        ResetBools();

        // Loose pieces start hidden. Each must carry a Rigidbody, since centerOfMass is set on it
        // straight away.
        if (detachedLeftHand) {
			detachedLeftHand.SetActive(false);
			detachedLeftHandRB = detachedLeftHand.GetComponent<Rigidbody>();
            detachedLeftHandRB.centerOfMass = leftHandCOM;
        }

		if (detachedRightHand) {
			detachedRightHand.SetActive(false);
			detachedRightHandRB = detachedRightHand.GetComponent<Rigidbody>();
            detachedRightHandRB.centerOfMass = rightHandCOM;
        }

		if (detachedLeftLeg) {
			detachedLeftLeg.SetActive(false);
			detachedLeftLegRB = detachedLeftLeg.GetComponent<Rigidbody>();
            detachedLeftLegRB.centerOfMass = leftLegCOM;
        }

		if (detachedRightLeg) {
			detachedRightLeg.SetActive(false);
			detachedRightLegRB = detachedRightLeg.GetComponent<Rigidbody>();
            detachedRightLegRB.centerOfMass = rightLegCOM;
        }

		if (detachedHead) {
			detachedHead.SetActive(false);
			detachedHeadRB = detachedHead.GetComponent<Rigidbody>();
            detachedHeadRB.centerOfMass = headCOM;
        }

		if (detachedBody) {
			detachedBody.SetActive(false);
			detachedBodyRB = detachedBody.GetComponent<Rigidbody>();
            detachedBodyRB.centerOfMass = bodyCOM;

        }

        // Vehicle deaths reach CurLifeControl_BeforeDeath through this hook; without a
        // LifeControl, DisassemleNpc and TearOffLimbs also return early.
        curLifeControl = GetComponent<LifeControl>();

        if (curLifeControl)
            curLifeControl.BeforeDeath += CurLifeControl_BeforeDeath;

        mover = GetComponent<McLifeMover>();
    
        if(mover != null)
        {
            tempSpeed = mover.Speed;
        }

    }

    /// <summary>
    /// Readies a fresh or reused character: speed back to baseline, events allowed, every attached
    /// part shown and limb flags cleared.
    /// </summary>
    private void OnEnable()
    {
        if(mover != null)
        {
            mover.Speed = tempSpeed;
        }

        canInvokeEvents = true;

        if (leftHand) leftHand.SetActive(true);
        if (rightHand) rightHand.SetActive(true);
        if (leftLeg) leftLeg.SetActive(true);
        if (rightLeg) rightLeg.SetActive(true);
        if (head) head.SetActive(true);
        if (body) body.SetActive(true);

        if (deactiveDelayYield == null)
            deactiveDelayYield = new WaitForSeconds(deactiveDelay);

        ResetBools();
    }

    /// <summary>
    /// Hides every loose piece and stops pending DeactiveLimb timers from this life.
    /// </summary>
    private void OnDisable()
    {
        if (detachedLeftHand) detachedLeftHand.SetActive(false);
        if (detachedRightHand) detachedRightHand.SetActive(false);
        if (detachedLeftLeg) detachedLeftLeg.SetActive(false);
        if (detachedRightLeg) detachedRightLeg.SetActive(false);
        if (detachedHead) detachedHead.SetActive(false);
        if (detachedBody) detachedBody.SetActive(false);
        StopAllCoroutines();
    }

    /// <summary>
    /// Loose pieces that came off are unparented in DetachLimb and would outlive this object, so
    /// they are destroyed here.
    /// </summary>
    private void OnDestroy()
    {
        if (detachedLeftHand) Destroy(detachedLeftHand);
        if (detachedRightHand) Destroy(detachedRightHand);
        if (detachedLeftLeg) Destroy(detachedLeftLeg);
        if (detachedRightLeg) Destroy(detachedRightLeg);
        if (detachedHead) Destroy(detachedHead);
        if (detachedBody) Destroy(detachedBody);

    }

    /// <summary>
    /// OnHit handlers: return when needDetach is off, otherwise detach with default options (chance
    /// roll, impulse force, blood).
    /// </summary>
    private void _LeftArmLimbDetach(Vector3 hitImpulse)
    {
        if (!needDetach) return;
        LeftArmLimbDetach(hitImpulse);
    }
    /// <summary>
    /// All four limb methods share this shape: skip if already off, run DetachLimb with the limb's
    /// chance, set the flag, then, if events are allowed, raise the single-limb event and, when the
    /// paired limb is also off, the pair event, and with the other pair off too,
    /// OnAllArmsAndAllLegsDetach. Example: right arm then left arm gives two OnArmDetach and one
    /// OnAllArmsDetach after the second.
    /// </summary>
    private void LeftArmLimbDetach(Vector3 hitImpulse, bool forced = false, ForceMode forceMode = ForceMode.Impulse, bool needBlood = true)
    {
        if (LHdetached) return;

        if (DetachLimb(leftHand, detachedLeftHand, detachedLeftHandRB, hitImpulse, chancePercentLArm, forced, forceMode, needBlood)){
            LHdetached = true;

            if (canInvokeEvents) {
                if (OnArmDetach != null) OnArmDetach();

                if (RHdetached){
                    if (OnAllArmsDetach != null) OnAllArmsDetach();

                    if (LLdetached && RLdetached)
                        if (OnAllArmsAndAllLegsDetach != null) OnAllArmsAndAllLegsDetach();

                }
            }
        }
    }
    private void _RightArmLimbDetach(Vector3 hitImpulse)
    {
        if (!needDetach) return;
        RightArmLimbDetach(hitImpulse);
    }
    private void RightArmLimbDetach(Vector3 hitImpulse, bool forced = false, ForceMode forceMode = ForceMode.Impulse, bool needBlood = true)
    {
        if (RHdetached) return;

        if (DetachLimb(rightHand, detachedRightHand, detachedRightHandRB, hitImpulse, chancePercentRArm, forced, forceMode, needBlood)){
            RHdetached = true;

            if (canInvokeEvents){
                if (OnArmDetach != null) OnArmDetach();

                if (LHdetached){
                    if (OnAllArmsDetach != null) OnAllArmsDetach();

                    if (LLdetached && RLdetached)
                        if (OnAllArmsAndAllLegsDetach != null) OnAllArmsAndAllLegsDetach();

                }
            }
        }
    }
    private void _LeftLegLimbDetach(Vector3 hitImpulse)
    {
        if (!needDetach) return;
        LeftLegLimbDetach(hitImpulse);
    }
    private void LeftLegLimbDetach(Vector3 hitImpulse, bool forced = false, ForceMode forceMode = ForceMode.Impulse, bool needBlood = true)
    {
        if (LLdetached) return;

        if (DetachLimb(leftLeg, detachedLeftLeg, detachedLeftLegRB, hitImpulse, chancePercentLLeg, forced, forceMode, needBlood)){
            LLdetached = true;

            // Each lost leg halves the speed: 8 becomes 4 after one leg and 2 after both.
            if (mover != null)
                mover.Speed /= 2f;

            if (canInvokeEvents){
                if (OnLegDetach != null) OnLegDetach();

                if (RLdetached){
                    if (OnAllLegsDetach != null) OnAllLegsDetach();

                    if (LHdetached && RHdetached)
                        if (OnAllArmsAndAllLegsDetach != null) OnAllArmsAndAllLegsDetach();

                }
            }
        }
    }

    private void _RightLegLimbDetach(Vector3 hitImpulse)
    {
        if (!needDetach) return;
        RightLegLimbDetach(hitImpulse);
    }
    private void RightLegLimbDetach(Vector3 hitImpulse, bool forced = false, ForceMode forceMode = ForceMode.Impulse, bool needBlood = true)
    {
        if (RLdetached) return;

        if (DetachLimb(rightLeg, detachedRightLeg, detachedRightLegRB, hitImpulse, chancePercentRLeg, forced, forceMode, needBlood)){
            RLdetached = true;

            if (mover != null)
                mover.Speed /= 2f;

            if (canInvokeEvents){
                if (OnLegDetach != null) OnLegDetach();

                if (LLdetached){
                    if (OnAllLegsDetach != null) OnAllLegsDetach();

                    if (LHdetached && RHdetached)
                        if (OnAllArmsAndAllLegsDetach != null) OnAllArmsAndAllLegsDetach();

                }
            }
        }
    }

    private void _HeadLimbDetach(Vector3 hitImpulse)
    {
        if (!needDetach) return;
        HeadLimbDetach(hitImpulse);
    }
    /// <summary>
    /// With no flag for the head, callers such as TearOffLimbs and DisassemleNpc check
    /// head.activeSelf before calling.
    /// </summary>
    private void HeadLimbDetach(Vector3 hitImpulse, bool forced = false, ForceMode forceMode = ForceMode.Impulse, bool needBlood = true)
    {
        if (DetachLimb(head, detachedHead, detachedHeadRB, hitImpulse, chancePercentHead, forced, forceMode, needBlood))
            if (canInvokeEvents) if (OnHeadDetach != null) OnHeadDetach();
    }

    private void _BodyLimbDetach(Vector3 hitImpulse)
    {
        if (!needDetach) return;
        BodyLimbDetach(hitImpulse);
    }
    /// <summary>
    /// Passes a fixed chance of 100, so the body comes off whenever needDetach and the objects
    /// allow; no event is raised.
    /// </summary>
    private void BodyLimbDetach(Vector3 hitImpulse, bool forced = false, ForceMode forceMode = ForceMode.Impulse, bool needBlood = true)
    {
        DetachLimb(body, detachedBody, detachedBodyRB, hitImpulse, 100f, forced, forceMode, needBlood);
    }

    /// <summary>
    /// Waits the shared delay, then hides the loose piece; it stays unparented afterwards.
    /// </summary>
    private IEnumerator DeactiveLimb(GameObject limb)
    {
        yield return deactiveDelayYield;

        limb.SetActive(false);
    }

    /// <summary>
    /// Returns true only when the part came off. Requires needDetach, a loose piece and a body
    /// object; forced skips the chance roll. The loose piece is unparented and moved to the
    /// original's pose before force is applied, so it launches from where the part was.
    /// </summary>
    private bool DetachLimb(GameObject originLimb, GameObject detachedLimb, Rigidbody detachedLimbRB, Vector3 hitImpulse, float chance, bool forced = false, ForceMode forceMode = ForceMode.Impulse, bool needBlood = true)
    {
        if (!needDetach) return false;
        if (detachedLimb == null || body == null) return false;


        // Chance 0 or below never passes unless forced; 100 or above always passes; otherwise a
        // roll in 0..100 must be at or below it, so 30 succeeds on rolls up to 30.
        if (forced || (chance > 0 && (chance >= 100 || UnityEngine.Random.Range(0f, 100f) <= chance))){
            originLimb.SetActive(false);

            detachedLimb.SetActive(true);
            // Unparenting stops the loose piece from following the character as it moves.
            detachedLimb.transform.parent = null;
            detachedLimb.transform.position = originLimb.transform.position;
            detachedLimb.transform.rotation = originLimb.transform.rotation;

            if (needBlood) MakeBloody(originLimb.transform.position);

            if (detachedLimbRB != null){
                detachedLimbRB.AddForce(hitImpulse, forceMode);

                // Adds a random spin of up to 90 per axis as a velocity change, so it ignores
                // mass, on top of the hit force.
                detachedLimbRB.AddTorque(
                    UnityEngine.Random.Range(-90f, 90f),
                    UnityEngine.Random.Range(-90f, 90f),
                    UnityEngine.Random.Range(-90f, 90f), ForceMode.VelocityChange);
            }

            StartCoroutine(DeactiveLimb(detachedLimb));

            return true;
        }

        return false;
    }

    /// <summary>
    /// Forces every still-shown part off at once. Returns early without a LifeControl or when it is
    /// Immortal. Per-limb events stay off until the next OnEnable, and OnDisassembly fires at the
    /// end even if some parts were already gone.
    /// </summary>
    public void DisassemleNpc(
        Vector3 hitImpulse, ForceMode forceMode = ForceMode.Impulse, bool needBlood = false)
    {
        if (!needDetach) return;

        if (!curLifeControl || curLifeControl.Immortal) return;

        canInvokeEvents = false;

        // Each part gets the hit plus a random offset up to half its length: a 10-unit impulse
        // gets up to 5 units of scatter in any direction, so pieces spread apart.
        float temp = hitImpulse.magnitude * 0.5f;

        if (leftHand && leftHand.activeSelf) LeftArmLimbDetach(hitImpulse + UnityEngine.Random.insideUnitSphere * temp, true, forceMode, needBlood);
        if (rightHand && rightHand.activeSelf) RightArmLimbDetach(hitImpulse + UnityEngine.Random.insideUnitSphere * temp, true, forceMode, needBlood);
        if (leftLeg && leftLeg.activeSelf) LeftLegLimbDetach(hitImpulse + UnityEngine.Random.insideUnitSphere * temp, true, forceMode, needBlood);
        if (rightLeg && rightLeg.activeSelf) RightLegLimbDetach(hitImpulse + UnityEngine.Random.insideUnitSphere * temp, true, forceMode, needBlood);
        if (head && head.activeSelf) HeadLimbDetach(hitImpulse + UnityEngine.Random.insideUnitSphere * temp, true, forceMode, needBlood);
        if (body && body.activeSelf) BodyLimbDetach(hitImpulse + UnityEngine.Random.insideUnitSphere * temp, true, forceMode, needBlood);


        if (OnDisassembly != null) OnDisassembly();
    }

    /// <summary>
    /// Tries every still-shown part with the same impulse; unless forced, each part rolls its own
    /// chance. The body comes off only once the head is hidden and all four limb flags are set.
    /// That check runs after the head attempt, so a head lost in this same call counts.
    /// </summary>
    public void TearOffLimbs(Vector3 hitImpulse, ForceMode forceMode = ForceMode.Impulse, bool needBlood = false, bool forced = false)
    {
        if (!needDetach) return;
        if (!curLifeControl || curLifeControl.Immortal) return;

        if (leftHand && leftHand.activeSelf) LeftArmLimbDetach(hitImpulse, forced, forceMode, needBlood);
        if (rightHand && rightHand.activeSelf) RightArmLimbDetach(hitImpulse, forced, forceMode, needBlood);
        if (leftLeg && leftLeg.activeSelf) LeftLegLimbDetach(hitImpulse, forced, forceMode, needBlood);
        if (rightLeg && rightLeg.activeSelf) RightLegLimbDetach(hitImpulse, forced, forceMode, needBlood);

        if (head && head.activeSelf) HeadLimbDetach(hitImpulse, forced, forceMode, needBlood);
        if (head && !head.activeSelf && LHdetached && RHdetached && LLdetached && RLdetached)
            BodyLimbDetach(hitImpulse, forced, forceMode, needBlood);
    }

    /// <summary>
    /// On death from a GameObject that has VehicleInfo, breaks the character apart using the
    /// vehicle Rigidbody's velocity times 1.5 as a velocity change. For example, a car at 10 m/s
    /// adds about 15 m/s to each piece, plus scatter. The vehicle must have a Rigidbody.
    /// </summary>
    private void CurLifeControl_BeforeDeath(object sender, DeathArgs args)
    {
        if (!needDetach) return;
        var go = args.DeathInfo.Dmg.Source as GameObject;

        if (go && go.GetComponent<VehicleInfo>() != null) {
            var rb = go.GetComponent<Rigidbody>();
            DisassemleNpc(rb.velocity * 1.5f, ForceMode.VelocityChange);
        }
    }
    /// <summary>
    /// Spawns a pooled hit effect at the given point with zero rotation.
    /// </summary>
    private void MakeBloody(Vector3 pos)
    {
        MonoSingleton<BulletHitPoolController>.I.CreateProjectileHitEffect(
            7,
            pos, TransUtil.RotZero);
    }
}
