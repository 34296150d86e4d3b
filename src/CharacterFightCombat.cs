/*
 * Runs a weapon combat state machine over the states filled in Init, which are indexed by
 * CharacterWeaponCombat values. Each table row gives, per target state, a transition priority, a
 * value for Transition.Start and an animation crossfade time, along with an end check and an entry
 * action. Each Update advances the timer and builds input flags. It then picks the
 * highest-priority flagged target, starts the transition on CombatControl and crossfades animator
 * layer 1. Finally it runs the entry action once CurrentState has changed. Start must be called
 * before Update does anything.
 */
using UnityEngine;
public class CharacterFightCombat : AbstractFightCombat,IState
{
    /// <summary>
    /// Null when the parameterless constructor is used.
    /// </summary>
    CharacterCombat CombatControl;
    bool isActive;
    StateInfo[] statesInfo;
    TimerActionModule actionModule;
    /// <summary>
    /// One flag per target state, with indexes matching statesInfo; this class writes only slots 0,
    /// 6 and 7.
    /// </summary>
    int[] inputParams;

    public CharacterFightCombat()
    { }
    public CharacterFightCombat(CharacterCombat combatControl)
    {
        CombatControl = combatControl;
    }

    /// <summary>
    /// Runs from the base constructor, before the constructor body assigns CombatControl, so it
    /// only builds tables.
    /// </summary>
    protected override void Init()
    {
        inputParams = new int[StaticDataCharacterCombat.CountCharacterWeaponActions];
        statesInfo = new StateInfo[StaticDataCharacterCombat.CountCharacterWeaponActions];
        // Timer used by PickUp and ReadyPickUp: their entry action resets it, and their end check
        // asks it whether it has run out.
        actionModule = new TimerActionModule(0.1f);

        //Nothing
        statesInfo[0] = new StateInfo(1)
        {
            priorityTrans = new int[] { 0, 3, 2, 0, 4, 0, 5,6},
            speedTrans = new float[] { 0, 0.25f, 0.25f, 0, 0, 0, 0 ,0},
            speedAnimTrans = new float[] { 0, 0.25f, 0.25f, 0, 0.25f, 0, 0.25f,0.25f },
            CheckActionEnd = emptyTrue,
            ActionStart = empty};

        //UnAim
        statesInfo[1] = new StateInfo(2)
        {
            priorityTrans = new int[] { 1, 0, 3, 0, 4, 0, 0,0 },
            speedTrans = new float[] { 0, 0, 0.15f, 0, 0, 0, 0 ,0},
            speedAnimTrans = new float[] { 0.1f, 0, 0.15f, 0, 0.15f, 0, 0 ,0},
            CheckActionEnd = emptyTrue,
            ActionStart = empty};

        //Aim
        statesInfo[2] = new StateInfo(2)
        {
            priorityTrans = new int[] { 1, 3, 0, 4, 5, 0, 0 ,0},
            speedTrans = new float[]  { 0, 0, 0, 0, 0, 0 , 0,0 },
            speedAnimTrans = new float[] { 0.25f, 0.15f, 0, 0.1f, 0.15f, 0, 0 ,0},
            CheckActionEnd = emptyTrue,
            ActionStart = empty
        };

        //Attack
        statesInfo[3] = new StateInfo(3)
        {
            priorityTrans = new int[] { 0, 0, 1, 2, 0, 4, 0 ,0},
            speedTrans = new float[] { 0, 0, 0, 0, 0, 0 , 0,0 },
            speedAnimTrans = new float[] { 0, 0, 0.1f, 0, 0, -0.1f, 0 ,0},
            CheckActionEnd = emptyTrue,
            ActionStart = empty
        };

        //Reload
        statesInfo[4] = new StateInfo(4)
        {
            priorityTrans = new int[] { 1, 3, 2, 0, 0, 0, 0,5 },
            speedTrans = new float[] { 0.25f, 0.25f, 0.25f, 0, 0, 0, 0 ,0},
            speedAnimTrans = new float[] { 0.25f, 0.25f, 0.25f, 0, 0, 0, 0 ,0.25f},
            CheckActionEnd = emptyTrue,
            ActionStart = empty
        };

        //EndAttack
        statesInfo[5] = new StateInfo(3)
        {
            priorityTrans = new int[] { 0, 0, 1, 2, 0, 0, 0 ,0},
            speedTrans = new float[] { 0, 0, 0, 0, 0, 0 , 0,0 },
            speedAnimTrans = new float[] { 0, 0, 0.1f, 0.1f, 0, 0, 0 ,0},
            CheckActionEnd = emptyTrue,
            ActionStart = empty
        };

        //PickUp
        statesInfo[6] = new StateInfo(2)
        {
            priorityTrans = new int[] { 1, 0, 0, 0, 0, 0, 0,3 },
            speedTrans = new float[] { 0, 0, 0, 0, 0, 0, 0 ,0.1f},
            speedAnimTrans = new float[] { 0.15f, 0, 0, 0, 0, 0, 0 , 0.1f},
            CheckActionEnd = CheckPickUpEnd,
            ActionStart = ChangeActionModule
        };

        //ReadyPickUp
        statesInfo[7] = new StateInfo(3)
        {
            priorityTrans = new int[] { 1, 0, 0, 0, 0, 0, 2, 0 },
            speedTrans = new float[] { 0, 0, 0, 0, 0, 0 , 0,0 },
            speedAnimTrans = new float[] { 0.15f, 0, 0, 0, 0, 0, 0.15f, 0 },
            CheckActionEnd = CheckActionEnd,
            ActionStart = ChangeActionModule
        };
    }
    /// <summary>
    /// Zeroes the weight of animator layer 1 and enables Update; Exit sets the weight back to 1.
    /// </summary>
    public void Start()
    {
        CombatControl.Anim.SetLayerWeight(1, 0);
        isActive = true;
    }
    public void Exit()
    {
        CombatControl.Anim.SetLayerWeight(1, 1);
        isActive = false;
    }
    public void Update()
    {
        if (!isActive) return;

        actionModule.Update();
        var oldState = CombatControl.CurrentState;
        var nextState = CombatControl.NextState;

        var curState = oldState;
        StateInfo curStateInfo = statesInfo[(int)oldState];
        var targetState = CheckNextState(curStateInfo);

        if (targetState > -1)
        {
            CharacterWeaponCombat newState = (CharacterWeaponCombat)targetState;
            if (oldState != newState && newState != nextState)
            {
                // When CurrentState differs from NextState, a transition is still pending, and it
                // is cancelled before the new one starts.
                if (oldState != nextState)
                {
                    CombatControl.Transition.Cancel();
                }

                CombatControl.NextState = newState;
                CombatControl.Transition.Start(curStateInfo.speedTrans[targetState]);

                // A negative crossfade time skips the animator call; for example, Attack to
                // EndAttack is -0.1, so that transition runs without a crossfade.
                if (curStateInfo.speedAnimTrans[targetState] >= 0)
                    CombatControl.Anim.CrossFadeInFixedTime(CharAnimHashes.CombatStates[targetState], curStateInfo.speedAnimTrans[targetState], 1);
            }
        }
        // Compares with the state read at the top, so the new state's entry action runs once, on
        // the update where CurrentState changes.
        if (curState != CombatControl.CurrentState)
        {
            statesInfo[(int)CombatControl.CurrentState].ActionStart();
        }
    }
    void ChangeActionModule()
    {
        actionModule.Reset();
    }
    int CheckActionEnd()
    {
        return actionModule.CheckEnd();
    }
    /// <summary>
    /// Marks the weapon as equipped on the update where the timer reports the end, then passes the
    /// result on.
    /// </summary>
    int CheckPickUpEnd()
    {
        var isEnd = CheckActionEnd();
        if (isEnd == 1)
        {
            CombatControl.Parameters.IsEquipWeapon = true;
        }
        return isEnd;
    }
    int CheckNextState(StateInfo curState)
    {
        CheckInput(CombatControl.InputData);

        // -1 is returned when no flagged slot beats the hold priority.
        int resState = -1;
        int isEnd = curState.CheckActionEnd();
        int isPriority = 0;

        // An ended action (isEnd 1) gives a hold priority of 0; otherwise the current state's
        // priority must be beaten.
        int defPrt = curState.priority * (1 - isEnd);

        for (int i = 0; i < inputParams.Length; i++)
        {
            // isPriority is 1 only when the slot is flagged and its priority is strictly above the
            // bar, and then the index and the bar are taken from that slot, so ties keep the
            // earlier index. Example from Nothing with its action ended: slots 6 and 7 are flagged
            // with priorities 5 and 6. Slot 6 beats 0 and raises the bar to 5, then slot 7 beats
            // 5, so 7 is returned.
            isPriority = inputParams[i] & (defPrt < curState.priorityTrans[i] ? 1 : 0);
            resState = resState * (1 - isPriority) + i * isPriority;
            defPrt = defPrt * (1 - isPriority) + curState.priorityTrans[i] * isPriority;
        }

        return resState;

    }
    void CheckInput(InputCharacterCombat input)
    {
        inputParams[7] = input.ReturnInBackWeapon;
        inputParams[6] = input.PickUpWeapon;
        int countInput = 0;
        for (int i = 0; i < inputParams.Length; i++)
        {
            countInput |= inputParams[i];
        }
        // Slot 0 is set to 1 minus the OR over all slots as they stand at this point.
        inputParams[0] = 1 - countInput;
    }
}
