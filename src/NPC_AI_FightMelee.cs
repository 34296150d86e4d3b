/*
 * Drives an NPC's melee fight by checking the target distance every frame and acting only when the
 * distance moves into a different zone. StartFight stores the controller and starts the UpdRange
 * loop on the handler's ctrl. SetZone sorts the distance into a zone, and SwitchRange then runs
 * StartHit, Follow or LostTarget. StartHit starts the MeleeHit loop, which faces the target and
 * throws a punch every meleeAtkSpeed seconds; Follow stops that loop and runs toward the target.
 * ExitFight stops both loops.
 */
using System.Collections;
using UnityEngine;

public class NPC_AI_FightMelee : I_AI_FightMode
{
    /// <summary>
    /// Set by StartFight, and every other member reads the handler, walker and attack speed through
    /// it, so StartFight must run first.
    /// </summary>
    private NPC_AI_FightController fight;

    private Coroutine meleeCor;
    private Coroutine updRangeCor;

    private enum AI_NPC_MeleeRanges
    {
        Null,
        StartHit,
        FollowZone,
        LostTarget,
    }

    private AI_NPC_MeleeRanges currRange;
    private AI_NPC_MeleeRanges newRange;

    private const float rangeHit = 0.8f;
    private const float rangeFollow = 1.4f;
    private const float rangeLost = 2500;
    private float timeToAttack = 0;
    
    public void StartFight(NPC_AI_FightController set)
    {

        fight = set;

        if (updRangeCor != null)
            fight.handler.ctrl.StopCoroutine(updRangeCor);

        updRangeCor = fight.handler.ctrl.StartCoroutine(UpdRange());
    }

    public void ExitFight()
    {
        if (updRangeCor != null)
            fight.handler.ctrl.StopCoroutine(updRangeCor);

        if (meleeCor != null)
            fight.handler.ctrl.StopCoroutine(meleeCor);

        // Resetting to Null makes the first zone check after the next StartFight differ from it,
        // so that zone's action runs again.
        currRange = AI_NPC_MeleeRanges.Null;
    }

    IEnumerator UpdRange()
    {
        while (true)
        {
            yield return null;

            SetZone();
        }
    }
    
    void SetZone()
    {
        // Between rangeHit and rangeFollow no branch matches and newRange keeps its last value. At
        // 1.0, an NPC that is already hitting keeps hitting and one that is following keeps
        // following. A distance of exactly rangeLost also matches no branch.
        if (fight.handler.targetDist <= rangeHit)
        {
            newRange = AI_NPC_MeleeRanges.StartHit;
        }

        if (fight.handler.targetDist >= rangeFollow && fight.handler.targetDist < rangeLost)
        {
            newRange = AI_NPC_MeleeRanges.FollowZone;
        }

        if (fight.handler.targetDist > rangeLost)
        {
            newRange = AI_NPC_MeleeRanges.LostTarget;
        }

        if (newRange != currRange)
        {
            currRange = newRange;
            SwitchRange();
        }
        
    }

    void SwitchRange()
    {
        switch (currRange)
        {
            case AI_NPC_MeleeRanges.LostTarget:
                LostTarget();
                break;
            case AI_NPC_MeleeRanges.FollowZone:
                Follow();
                break;
            case AI_NPC_MeleeRanges.StartHit:
                StartHit();
                break;
        }
    }

    void StartHit()
    {
        Debug.Log("AI: Start Hit");
        //останавливаем AI
        fight.walker.ChangeTypeMove(TypeLinearMove.Idle);
        fight.walker.AI.Stop();

        // Starting the timer at meleeAtkSpeed makes the first punch land on the first frame of
        // MeleeHit instead of after a full delay.
        timeToAttack = fight.meleeAtkSpeed;

        if (meleeCor != null)
            fight.handler.ctrl.StopCoroutine(meleeCor);

        meleeCor = fight.handler.ctrl.StartCoroutine(MeleeHit());
    }

    IEnumerator MeleeHit()
    {

        while (true)
        {
            yield return null;

            timeToAttack += TimeManager.TimeDeltaTime;

            //Даем вращатся фигурке
            if (fight.handler.targetTF != null)
            {
                Vector3 newPos = new Vector3(
                    fight.handler.targetTF.position.x,
                    fight.handler.ctrl.CharTF.position.y,
                    fight.handler.targetTF.position.z
                );

                fight.handler.ctrl.CharTF.LookAt(newPos);
            }
            
            // With no target the loop waits one extra frame, and the timer still advances before
            // the punch check below.
            if (fight.handler.targetTF == null)
            {
                Debug.Log("AI трансформа больше нет");
                yield return null;
            }

            if (timeToAttack >= fight.meleeAtkSpeed)
            {
                timeToAttack = 0;
                // The punch as the player's fists throw it: Action 3 again starts the clip, whose hit is FistFight.
                var fists = (PropertiesWeaponFists)fight.handler.ctrl.character.CombatControl.Weapon;
                fists.StopFire();
                fists.Fire();
            }
        }
    }

   


    void Follow()
    {
        // Stops the punching loop so the NPC does not swing while it runs after the target.
        if (meleeCor != null)
            fight.handler.ctrl.StopCoroutine(meleeCor);

        Debug.Log("AI: Follow");

        //Двигаемся к цели по динамической точке
        fight.walker.AI.AITypeTarget = ImprovedAICharacterControl.TypeAITarget.Dynamic;
        fight.walker.AI.SetTarget(fight.handler.targetTF);
        fight.walker.IgnoreWalking = true;
        fight.walker.ChangeTypeMove(TypeLinearMove.Run);
        fight.walker.AI.Move();
    }

    void LostTarget()
    {
        // Reached once, when the distance first passes rangeLost.
        fight.ExitToRelevant();
    }
}
