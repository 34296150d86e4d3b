/*
 * Runs an NPC's ranged fight: each frame the target distance is sorted into five bands, and on a
 * band change the NPC stands and shoots, runs toward the target, or leaves the fight. StartFight
 * equips npcWeapon and starts UpdRange. The standing bands start the RangeHit loop, which every
 * rangeAtkSpeed seconds faces the target and casts a ray, and CheckObstacles then chooses between
 * firing and running around a blocker. While avoidObstacles is set, SwitchRange ignores the
 * movement bands so the chase around the obstacle is not overridden, and the next clear ray clears
 * the flag. ExitFight stops the loops, clears the combat target and switches back to fists.
 */
using System.Collections;
using UnityEngine;

public class NPC_AI_FightShooting : I_AI_FightMode
{
    private NPC_AI_FightController fight;

    private Coroutine updRangeCor;
    private Coroutine shootStartCor;

    private enum AI_NPC_RangeRanges
    {
        Null,
        StartHitMelee,
        StartShootAndWalkBack,
        PriorityShootRange,
        FollowRange,
        LostTarget,
    }

    private AI_NPC_RangeRanges currRange;
    private AI_NPC_RangeRanges newRange;

    private const float rangeHit = 1;
    private const float rangeWalkBack = 150;
    private const float rangeFollow = 300;
    private const float rangeLost = 3500;

    RaycastHit hit;
    /// <summary>
    /// Seconds since the last shot. Only ShootToTarget resets it, so while the ray is blocked the
    /// timer stays past rangeAtkSpeed and the ray is cast again every frame.
    /// </summary>
    public float timeToAttack = 0;
    /// <summary>
    /// True while a RangeHit loop should run; PriorityShootRange also reads it to choose between
    /// standing and following.
    /// </summary>
    bool nowShooting = false;
    /// <summary>
    /// Set while the NPC runs around an obstacle found by CheckObstacles; cleared by ShootToTarget
    /// once the line is clear, or by ExitFight.
    /// </summary>
    bool avoidObstacles = false;

    public void StartFight(NPC_AI_FightController set)
    {

        fight = set;
        fight.handler.ctrl.character.Inventory.Weapons.SetCurrentWeapon(fight.handler.ctrl.npcWeapon);

        if (updRangeCor != null)
            fight.handler.ctrl.StopCoroutine(updRangeCor);

        updRangeCor = fight.handler.ctrl.StartCoroutine(UpdRange());
    }

    public void ExitFight()
    {
        if (updRangeCor != null)
            fight.handler.ctrl.StopCoroutine(updRangeCor);
        if (shootStartCor != null)
            fight.handler.ctrl.StopCoroutine(shootStartCor);
        currRange = AI_NPC_RangeRanges.Null;
        
        fight.handler.ctrl.character.CombatControl.Target = null;
        nowShooting = false;
        avoidObstacles = false;

        //это  необходимо, т.к. ранее можно было играть за пистолет
        fight.handler.ctrl.character.Inventory.Weapons.SetCurrentWeapon(WeaponsKinds.Fists);
    }

    IEnumerator UpdRange()
    {
        while (true)
        {
            yield return null;
            SetRange();
        }
    }

    void SetRange()
    {
        // The bands cover every distance. For example, 0.5 gives StartHitMelee, 100 gives
        // StartShootAndWalkBack, 200 gives PriorityShootRange, 1000 gives FollowRange and 4000
        // gives LostTarget.
        if (fight.handler.targetDist <= rangeHit)
        {
            newRange = AI_NPC_RangeRanges.StartHitMelee;
        }

        if (fight.handler.targetDist > rangeHit && fight.handler.targetDist <= rangeWalkBack)
        {
            newRange = AI_NPC_RangeRanges.StartShootAndWalkBack;
        }

        if (fight.handler.targetDist > rangeWalkBack && fight.handler.targetDist <= rangeFollow)
        {
            newRange = AI_NPC_RangeRanges.PriorityShootRange;
        }

        if (fight.handler.targetDist > rangeFollow && fight.handler.targetDist <= rangeLost)
        {
            newRange = AI_NPC_RangeRanges.FollowRange;
        }

        if (fight.handler.targetDist > rangeLost)
        {
            newRange = AI_NPC_RangeRanges.LostTarget;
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
            case AI_NPC_RangeRanges.LostTarget:
                LostTarget();
                break;
            case AI_NPC_RangeRanges.FollowRange:
                // While avoiding an obstacle, the new band is still stored in currRange but not
                // acted on, so it is not replayed when the chase ends unless the band changes
                // again.
                if (!avoidObstacles)
                {
                    FollowRange();
                }
                break;
            case AI_NPC_RangeRanges.PriorityShootRange:
                if (!avoidObstacles)
                {
                    PriorityShootRange();
                }
                break;
            case AI_NPC_RangeRanges.StartShootAndWalkBack:
                if (!avoidObstacles)
                {
                    StartShootAndWalkBack(); ;
                }
                break;
            case AI_NPC_RangeRanges.StartHitMelee:
                StartHitMelee();
                break;
        }
    }

    void StopCorroutineShooting()
    {
        if (shootStartCor != null)
        fight.handler.ctrl.StopCoroutine(shootStartCor);
    }

    void StartHitMelee()
    {
        // At point-blank range the NPC also stops and shoots, and RangeHit restarts from scratch.
        StopCorroutineShooting();
        //останавливаем AI
        fight.walker.ChangeTypeMove(TypeLinearMove.Idle);
        fight.walker.AI.Stop();

        nowShooting = true;
        StopCorroutineShooting();
        shootStartCor = fight.handler.ctrl.StartCoroutine(RangeHit());
    }

    /// <summary>
    /// Turns the character toward the target on the ground plane, and resets the timer every
    /// meleeAtkSpeed seconds while the character is alive.
    /// </summary>
    IEnumerator MeleeHit()
    {

        while (true)
        {
            yield return null;

            timeToAttack += TimeManager.TimeDeltaTime;

            //Даем вращатся фигурке
            if (fight.handler.targetTF != null)
            {
                Vector3 newPos = fight.handler.targetTF.position;
                newPos.y = fight.handler.ctrl.CharTF.position.y;

                fight.handler.ctrl.CharTF.LookAt(newPos);
            }

            if (timeToAttack >= fight.meleeAtkSpeed && fight.handler.ctrl.character.LifeControl.Lived)
            {
                int animeAtk = Random.Range(1, 4);
                timeToAttack = 0;
            }
        }
    }

    void StartShootAndWalkBack()
    {
        //останавливаем AI
        fight.walker.ChangeTypeMove(TypeLinearMove.Idle);
        fight.walker.AI.Stop();

        nowShooting = true;
        StopCorroutineShooting();
        shootStartCor = fight.handler.ctrl.StartCoroutine(RangeHit());
    }

    IEnumerator RangeHit()
    {
        while (nowShooting)
        {
             yield return null;
             
            timeToAttack += TimeManager.TimeDeltaTime;

            if (timeToAttack >= fight.rangeAtkSpeed && fight.handler.ctrl.character.LifeControl.Lived
                && fight.handler.targetTF != null)
            {
                // The aim point is looked up again for each shot, and ShootToTarget hands it to
                // CombatControl as the target.
                fight.target = fight.handler.targetTF.FindAimTF("AimPoint");
                Vector3 newPos = new Vector3(
                    fight.handler.targetTF.position.x,
                    fight.handler.ctrl.CharTF.position.y,
                    fight.handler.targetTF.position.z
                );

                fight.handler.ctrl.CharTF.LookAt(newPos);
                Vector3 rayFrom = fight.handler.ctrl.CharTF.position;
                // The ray starts 1.8 units above the character and points along the difference
                // between the two positions; its length is the square root of targetDist.
                rayFrom += new Vector3(0, 1.8f, 0);
                Vector3 rayTo = fight.handler.targetTF.position;
                rayTo += new Vector3(0, 1.2f, 0);
                Vector3 rayDirection = fight.handler.targetTF.position - fight.handler.ctrl.CharTF.position;
                float distanceToTarget = Mathf.Sqrt(fight.handler.targetDist);
                // When nothing is hit, hit.collider is null, which CheckObstacles treats as a
                // clear line.
                Physics.Raycast(rayFrom, rayDirection, out hit, distanceToTarget);

                CheckObstacles();
            }
        }
    }

    /// <summary>
    /// Fires when the ray is clear or stops on the target; any other blocker that is not the NPC
    /// itself starts the obstacle chase once. A hit on the NPC's own object does nothing, and since
    /// the timer is not reset, the ray is tried again next frame.
    /// </summary>
    public void CheckObstacles()
    {    
        //если луч не встречает препятствий
        if (hit.collider == null)
        {
            ShootToTarget();
        }
        else
        {
            //если мы попадаем на таргет
            if (hit.collider.gameObject == fight.handler.targetTF.gameObject)
            {
                ShootToTarget();
                return;
            }
            //Если нет на таргет, но и не на свое тело
            if (hit.collider.gameObject != fight.handler.targetTF.gameObject &&
                hit.collider.gameObject != fight.handler.ctrl.gameObject &&
                avoidObstacles == false)
            {
                avoidObstacles = true;
                AvoidObstacles();
            }
        }
    }

    void ShootToTarget()
    {
        //если раньше мы не могли стрелять.
        if (avoidObstacles)
        {
            avoidObstacles = false;
            fight.walker.ChangeTypeMove(TypeLinearMove.Idle);
            fight.walker.AI.Stop();
        }

        fight.handler.ctrl.character.CombatControl.Target = fight.target;
        // Attack is set to 1 for each shot, aimed at the point found in RangeHit.
        fight.handler.ctrl.character.CombatControl.InputData.Attack = 1;
        timeToAttack = 0;
    }

    void AvoidObstacles()
    {
        // Clearing the target keeps CombatControl from aiming while the NPC runs. RangeHit keeps
        // casting every frame, and ShootToTarget stops the run as soon as the line is clear.
        fight.handler.ctrl.character.CombatControl.Target = null;
        //Двигаемся к цели по динамической точке
        fight.walker.AI.AITypeTarget = ImprovedAICharacterControl.TypeAITarget.Dynamic;
        fight.walker.AI.SetTarget(fight.handler.targetTF);
        fight.walker.IgnoreWalking = true;
        fight.walker.ChangeTypeMove(TypeLinearMove.Run);
        fight.walker.AI.Move();
    }


    void PriorityShootRange()
    {
        //если в данный момент стреляем - то стоим, иначе все равно идем за ним
        if (nowShooting)
        {
            fight.walker.ChangeTypeMove(TypeLinearMove.Idle);
        }
        else
        {
            FollowRange();
        }
    }
    void FollowRange()
    {
        StopCorroutineShooting();
        // With the loop stopped and the flag cleared, PriorityShootRange follows rather than
        // stands the next time it runs.
        nowShooting = false;

        fight.handler.ctrl.character.CombatControl.Target = null;
        //Двигаемся к цели по динамической точке
        fight.walker.AI.AITypeTarget = ImprovedAICharacterControl.TypeAITarget.Dynamic;
        fight.walker.AI.SetTarget(fight.handler.targetTF);
        fight.walker.IgnoreWalking = true;
        fight.walker.ChangeTypeMove(TypeLinearMove.Run);
        fight.walker.AI.Move();
    }

    void LostTarget()
    {
        // Reached once, when the distance passes rangeLost.
        fight.ExitToRelevant();
    }
}
