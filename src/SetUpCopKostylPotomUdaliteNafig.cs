/*
 * Turns an NPC into a fighter with a chosen weapon and fight target. The NPC configured is the one
 * on this GameObject if it has a CharacterInfo with an AI; otherwise it is the spawner's current
 * object, and otherwise each later spawn through OnSpawn.
 */
using UnityEngine;
using PrilaVan;
public class SetUpCopKostylPotomUdaliteNafig : MonoBehaviour
{
    [SerializeField] private Transform target;
    [SerializeField] private WeaponsKinds Kind = WeaponsKinds.G_17;

    void Start()
    {
        if (SetUpCop(gameObject))
        {
            return;
        }

        IObjectForWaypoint IOFW = GetComponent<IObjectForWaypoint>();
        if (IOFW == null)
        {
            return;
        }
        if (SetUpCop(IOFW.Get()))
        {
            return;
        }

        IOFW.OnSpawn += OnSpawn;
    }

    private void OnSpawn(GameObject obj)
    {
        SetUpCop(obj);
    }

    private bool SetUpCop(GameObject obj)
    {
        if (obj == null)
        {
            return false;
        }
        CharacterInfo CI = obj.GetComponent<CharacterInfo>();
        if(CI == null)
        {
            return false;
        }
        NPC_HumanAI_Controller AI = CI.NPC_AI;
        if(AI == null)
        {
            return false;
        }

        // The weapon is Kind, which is G_17 unless changed in the inspector. The task and state
        // entries are added before SetTarget runs.
        CharacterHelper.GiveCharacterWeapon(CI.Inventory, Kind, true);
        AI.dict_FightTasks.Add(AI_NPC_FightScenario.ScenarioFight, true);
        AI.dict_States.Add(AI_NPC_States.FightingState, true);

        AI.SetMovableIdle(true);
        AI.fightHandler.SetCheckDistance(false);
        SetTarget(AI, target);
        return true;
    }

    private void SetTarget(NPC_HumanAI_Controller ai, Transform target)
    {
        // Target resolution works in four cases. No target clears FightTarget, and a plain
        // transform is used as it is. A spawner with a live object gives that object's transform,
        // and a spawner with nothing yet defers the assignment to its next OnSpawn.
        if (target == null)
        {
            ai.FightTarget = null;
            return;
        }
        IObjectForWaypoint targetIOFW = target.GetComponent<IObjectForWaypoint>();
        if (targetIOFW == null)
        {
            ai.FightTarget = target;
            return;
        }
        GameObject TB = targetIOFW.Get();
        if (TB == null)
        {
            targetIOFW.OnSpawn += (GameObject obj) =>
            {
                ai.FightTarget = obj.transform;
            };
            return;
        }
        ai.FightTarget = TB.transform;
    }
}
