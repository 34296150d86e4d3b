/*
 * Builds up an aggression score for one NPC from game events. Once the score reaches a limit set
 * by the NPC's behaviour, it points the controller's fight target at the current player object.
 * InitModule must run first, because DefaultModule and PlusAgroPoint reach the controller through
 * the stored handler. DefaultModule picks the limit, zeroes the score and clears the once-only
 * flags in the controller's dict_AgroPoints. PlusAgroPoint adds an amount for each event and uses
 * those flags so that some events count only once.
 */
using UnityEngine;

public class AI_Ctrl_AgroPoints {

    private AI_Ctrl_TasksFightHandler handler;

    /// <summary>
    /// Running score. DefaultModule zeroes it, and PlusAgroPoint only ever adds to it, apart from
    /// negative agroSomething or takeDamage values.
    /// </summary>
    public int agroCurrentLevel;
    /// <summary>
    /// The amount added for Agro_Something is set from outside before the call; the debug component
    /// sets it to 25.
    /// </summary>
    public int agroSomething;

    /// <summary>
    /// The threshold that agroCurrentLevel is compared against. It is assigned only in
    /// DefaultModule.
    /// </summary>
    private int agroMaxLVL;
    private const int agroMaxLevelAgressive = 25;
    private const int agroMaxLevelNeutral = 35;
    private const int agroMaxLevelCowardly = 100;
    private const int agroStealVenchile = 26;
    private const int agroPushHim = 5;
    private const int agroFirstDMG = 15;
    public int takeDamage;

   

    public void InitModule(AI_Ctrl_TasksFightHandler set)
    {
        handler = set;
    }

    public void DefaultModule() {
        // The score resets, but a behaviour outside the three listed cases leaves agroMaxLVL at
        // its previous value, which is 0 before any assignment.
        agroCurrentLevel = 0;

        switch (handler.ctrl.npc_main.npc_AI_Behavior)
        {
            case NPC_AI_MBehavior.Aggresive:
                agroMaxLVL = agroMaxLevelAgressive;
                break;
            case NPC_AI_MBehavior.Neutral:
                agroMaxLVL = agroMaxLevelNeutral;
                break;
            case NPC_AI_MBehavior.Cowardly:
                agroMaxLVL = agroMaxLevelCowardly;
                break;
            default:
                break;
        }

        // Clears the once-only flags, so first damage and the first heard shot count again after a
        // reset. Enum values missing from the dictionary are skipped.
        foreach (AI_NPC_AgroPoints value in System.Enum.GetValues(typeof(AI_NPC_AgroPoints)))
        {
            if (handler.ctrl.dict_AgroPoints.ContainsKey(value))
            {
                handler.ctrl.dict_AgroPoints[value] = false;
            }
        }
    }

    /// <summary>
    /// Adds the event's amount, then checks the threshold. Random.Range with ints excludes the
    /// upper bound, so Range(0, 10) gives 0 to 9.
    /// </summary>
    public void PlusAgroPoint(AI_NPC_AgroPoints agro) {
        if (handler == null || !handler.ctrl.dict_AgroPoints.ContainsKey(agro)) {
            Debug.Log("нет в словаре или объект null");
            return;
        }
        // Without a weapon, events are ignored completely, and not even the once-only flags get
        // set.
        if (!handler.ctrl.haveWeapon) {
            return;
        }
        switch (agro)
        {
            case AI_NPC_AgroPoints.Agro_FirstDMG:
                if (!handler.ctrl.dict_AgroPoints[AI_NPC_AgroPoints.Agro_FirstDMG]) {
                    // Example: 15 plus 0 to 9 gives 15 to 24. That is always below the aggressive
                    // limit of 25, so first damage alone never triggers a fight.
                    agroCurrentLevel += agroFirstDMG + Random.Range (0, 10);
                    handler.ctrl.dict_AgroPoints [AI_NPC_AgroPoints.Agro_FirstDMG] = true;
                }
                break;
            case AI_NPC_AgroPoints.Agro_TakeDMG:
                // Integer division: a takeDamage of 7 adds 3, and a takeDamage of 1 adds nothing.
                agroCurrentLevel += takeDamage/2;
                break;
            case AI_NPC_AgroPoints.Agro_HearsShoot:
                if (!handler.ctrl.dict_AgroPoints[AI_NPC_AgroPoints.Agro_HearsShoot])
                {
                    agroCurrentLevel += 5;
                    handler.ctrl.dict_AgroPoints[AI_NPC_AgroPoints.Agro_HearsShoot] = true;
                }
                else
                {
                    if(handler.ctrl.npc_main.npc_AI_Behavior == NPC_AI_MBehavior.Aggresive)
                    {
                        // For an aggressive NPC a repeated shot has a 3 in 10 chance (rnd from 7
                        // to 9) to add 0 to 4 more. Other behaviours gain nothing from repeats.
                        int rnd = Random.Range(0, 10);
                        if (rnd >= 7)
                        {
                            agroCurrentLevel += Random.Range(0, 5);
                        }
                    }
                }
                break;
            case AI_NPC_AgroPoints.Agro_PushHim:
                if (handler.ctrl.npc_main.npc_AI_Behavior != NPC_AI_MBehavior.Cowardly) {
                    // Adds 5 to 14 for each push. Cowardly NPCs gain nothing.
                    agroCurrentLevel += agroPushHim + Random.Range(0, 10);
                }
                break;
            case AI_NPC_AgroPoints.Agro_StealVenchile:
                // Adds 26 to 55, which always passes the aggressive limit of 25 and passes the
                // neutral limit of 35 only for rolls of 9 or more.
                agroCurrentLevel += agroStealVenchile + Random.Range(0, 30);
                break;
            case AI_NPC_AgroPoints.Agro_Something:
                agroCurrentLevel += agroSomething;
                break;
            default:
                break;
        }
        // The check runs after every event, including ones that added nothing. An NPC already in
        // FightingState keeps its current target.
        if (agroCurrentLevel >= agroMaxLVL && handler.ctrl.currState != AI_NPC_States.FightingState)
        {
            handler.ctrl.FightTarget = Player.CurrentObjectPlayerControl;
        }
    }
}
