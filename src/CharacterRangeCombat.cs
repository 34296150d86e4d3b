/*
 * Ranged weapon combat state machine whose states tie end checks and entry actions to the weapon's
 * attack and reload status. Each Update builds flags from input and weapon status and clears those
 * that the current row gives no priority. It then picks the strongest allowed target, starts
 * CombatControl's transition and crossfades animator layer 1. When CurrentState changes, it runs
 * the new state's entry action once. CombatControl and the weapon must be set, through the
 * constructor or Set, and Start must be called before Update does anything.
 */
using UnityEngine;
public class CharacterRangeCombat : AbstractFightCombat, IState
{
    protected CharacterCombat CombatControl;
    IRangeWeapon weapon;
    protected TimerActionModule actionModule;

    protected bool isActive;
    protected StateInfo[] statesInfo;
    /// <summary>
    /// One flag per target state, with indexes matching statesInfo, rebuilt by CheckInput on every
    /// update.
    /// </summary>
    int[] inputParams;

    public CharacterRangeCombat()
    { }
    public CharacterRangeCombat(CharacterCombat CombatControl, IRangeWeapon weapon)
    {
        this.CombatControl = CombatControl;
        this.weapon = weapon;
    }
    public void SetWeapon(IRangeWeapon weapon)
    {
        this.weapon = weapon;
    }
    public void SetCombatControl(CharacterCombat CombatControl)
    {
        this.CombatControl = CombatControl;
    }
    public void Set(CharacterCombat CombatControl, IRangeWeapon weapon)
    {
        SetCombatControl(CombatControl);
        SetWeapon(weapon);
    }

    /// <summary>
    /// m_IsInit stops a second call from rebuilding the tables; the first call runs from the base
    /// constructor, before any CombatControl or weapon is assigned.
    /// </summary>
    protected override void Init()
    {
        if (m_IsInit) return;
        m_IsInit = true;
        inputParams = new int[StaticDataCharacterCombat.CountCharacterWeaponActions];
        statesInfo = new StateInfo[StaticDataCharacterCombat.CountCharacterWeaponActions];
        // Timer used only by PickUp and ReadyPickUp, which reset it on entry and end when it runs
        // out.
        actionModule = new TimerActionModule(0.4f);

        //Nothing
        statesInfo[0] = new StateInfo(1)
        {
            priorityTrans = new int[] { 0, 3, 2, 0, 4, 0, 5,6 },
            speedTrans = new float[] { 0, 0.25f, 0.25f, 0, 0, 0, 0 ,0},
            speedAnimTrans = new float[] { 0, 0.25f, 0.25f, 0, 0.25f, 0, 0.25f, 0.25f },
            CheckActionEnd = emptyTrue,
            ActionStart = empty
        };

        //UnAim
        statesInfo[1] = new StateInfo(2)
        {
            priorityTrans = new int[] { 1, 0, 3, 0, 4, 0, 0 , 0},
            speedTrans = new float[] { 0, 0, 0.15f, 0, 0, 0, 0 , 0},
            speedAnimTrans = new float[] { 0.1f, 0, 0.15f, 0, 0.15f, 0, 0, 0 },
            CheckActionEnd = emptyTrue,
            ActionStart = empty
        };

        //Aim
        statesInfo[2] = new StateInfo(2)
        {
            priorityTrans = new int[] { 1, 3, 0, 4, 5, 0, 0,6 },
            speedTrans = new float[]  { 0.25f, 0, 0, 0, 0, 0 , 0,0 },
            speedAnimTrans = new float[] { 0.25f, 0.15f, 0, 0.1f, 0.15f, 0, 0, 0.25f },
            CheckActionEnd = CheckAim,
            ActionStart=empty
        };

        //Attack
        statesInfo[3] = new StateInfo(3)
        {
            priorityTrans = new int[] { 0, 0, 1, 2, 0, 4, 0,6 },
            speedTrans = new float[] { 0, 0, 0, 0, 0, 0 , 0,0 },
            speedAnimTrans = new float[] { 0, 0, 0.1f, 0, 0, -0.1f, 0 , 0},
            CheckActionEnd = emptyTrue,
            ActionStart = Attack
        };

        //Reload
        statesInfo[4] = new StateInfo(4)
        {
            priorityTrans = new int[] { 1, 3, 2, 0, 0, 0, 0,5 },
            speedTrans = new float[] { 0.25f, 0.25f, 0.25f, 0, 0, 0, 0 ,0},
            speedAnimTrans = new float[] { 0.25f, 0.25f, 0.25f, 0, 0, 0, 0 ,0.25f},
            CheckActionEnd = CheckReload,
            ActionStart=Reload
        };

        //EndAttack
        statesInfo[5] = new StateInfo(5)
        {
            priorityTrans = new int[] { 1, 0, 2, 3, 4, 0, 0,6 },
            speedTrans = new float[] { 0.2f,0, 0, 0, 0, 0, 0,0 },
            speedAnimTrans = new float[] { 0.2f,0,0.1f, 0.1f, 0.25f, 0, 0,0 },
            CheckActionEnd = CheckEndAttack,
            ActionStart = empty
        };

        //PickUp
        statesInfo[6] = new StateInfo(2)
        {
            priorityTrans = new int[] { 1, 0, 0, 0, 0, 0, 0,3 },
            speedTrans = new float[] { 0, 0, 0, 0, 0, 0 , 0, 0.1f },
            speedAnimTrans = new float[] { 0.15f, 0, 0, 0, 0, 0 , 0, 0.1f },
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
    /// Aim counts as ended once the aim input drops to 0.
    /// </summary>
    int CheckAim()
    {
        return 1 - CombatControl.InputData.Aim;
    }
    /// <summary>
    /// Reload and EndAttack end when the weapon no longer reports reloading or attacking.
    /// </summary>
    int CheckReload()
    {
        return 1 - weapon.IsReload;
    }
    void Reload()
    {
        weapon.Reload();
    }
    int CheckEndAttack()
    {
        return 1 - weapon.IsAttack;
    }
    int CheckAttack()
    {
        return weapon.IsAttack;
    }
    void Attack()
    {
        weapon.Fire();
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
    /// Marks the weapon as equipped on the update where the timer runs out, then passes the result
    /// on.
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
    public void Start()
    {
        isActive = true;
    }
    public void Exit()
    {
        isActive = false;
    }

    bool CheckInCloseObstacle(out Collider[] clds)
    {
        clds = null;
        return false;
    }

    void CheckInput2(InputCharacterCombat input, ParametersCharacterCombat prms)
    {
        input.Reload|= prms.AutoReload ? (weapon.Ammo.IsEmptyCage ? 1 :0) : 0;
        var isAttack = weapon.IsAttack;
        inputParams[4] = input.Reload * weapon.CanReload;
        inputParams[2] = input.Aim | input.Attack;
        inputParams[7] = input.ReturnInBackWeapon;
        inputParams[6] = input.PickUpWeapon;
        inputParams[0] = 0;
        var isEnd = weapon.IsAttack;
        inputParams[5] = isAttack;
        inputParams[3] = input.Attack * (1 - isEnd);
        inputParams[0] = 1;
    }
    void CheckInput(InputCharacterCombat input, ParametersCharacterCombat prms, StateInfo si)
    {
        // With AutoReload on, an empty cage while IsFullEmpty is false raises the reload input;
        // the OR keeps a request that is already set on the input object.
        input.Reload |= prms.AutoReload ? (weapon.Ammo.IsEmptyCage && !weapon.Ammo.IsFullEmpty ? 1 : 0) : 0;
        var isAttack = weapon.IsAttack;
        // Reload is flagged only when it is requested and the weapon can reload; Aim is flagged by
        // aim or attack input, so attack input alone also flags it.
        inputParams[4] = input.Reload * weapon.CanReload;
        inputParams[2] = input.Aim | input.Attack;
        inputParams[7] = input.ReturnInBackWeapon;
        inputParams[6] = input.PickUpWeapon;
        var isEnd = weapon.IsAttack;
        inputParams[5] = isAttack;
        // Attack is flagged only while the weapon is not already attacking, and EndAttack only
        // while it is; slot 0 is always flagged.
        inputParams[3] = input.Attack * (1 - isEnd);
        inputParams[0] = 1;
        var ipt = si.priorityTrans;
        // Clears every flag whose priority from the current state is zero or less.
        for (int i = 0; i < ipt.Length; i++)
        {
            inputParams[i] *= ipt[i] <= 0 ? 0 : 1;
        }
    }
    protected int CheckNextState(StateInfo si)
    {
        CheckInput(CombatControl.InputData, CombatControl.Parameters, si);

        int curState = -1;
        int isEnd = si.CheckActionEnd();
        int isPriority = 0;

        // An ended action gives a hold priority of 0; otherwise the current state's priority must
        // be beaten.
        int defPrt = si.priority*(1-isEnd);

        for (int i = 0; i < inputParams.Length; i++)
        {
            // Picks the flagged slot with the strictly highest priority above the hold value, with
            // the earlier index winning ties. Example from Nothing, whose end check always returns
            // 1: aim input flags slots 0 and 2. Slot 0 is masked because its priority is 0, and
            // slot 2 beats 0 and sets the bar at 2. If a possible reload also flags slot 4, its
            // priority of 4 beats 2 and Reload is returned.
            isPriority = inputParams[i] & (defPrt < si.priorityTrans[i] ? 1 : 0);
            curState = curState * (1 - isPriority) + i * isPriority;
            defPrt = defPrt*(1 - isPriority) + si.priorityTrans[i] * isPriority;
        }

        return curState;
    }
    public virtual void Update()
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
            // A transition starts only toward a target that is neither the current state nor
            // already pending; a pending one (CurrentState not equal to NextState) is cancelled
            // first.
            if (oldState != newState && newState != nextState)
            {
                if (oldState != nextState)
                {
                    CombatControl.Transition.Cancel();
                }

                CombatControl.NextState = newState;
                CombatControl.Transition.Start(curStateInfo.speedTrans[targetState]);

                // Negative crossfade times skip the animator call, as for Attack to EndAttack
                // (-0.1).
                if (curStateInfo.speedAnimTrans[targetState] >= 0)
                    CombatControl.Anim.CrossFadeInFixedTime(CharAnimHashes.CombatStates[targetState], curStateInfo.speedAnimTrans[targetState], 1);
            }
        }
        // Runs the new state's entry action once, when CurrentState differs from its value at the
        // top; entering Attack fires the weapon, and entering Reload reloads it.
        if (curState != CombatControl.CurrentState)
        {
            statesInfo[(int)CombatControl.CurrentState].ActionStart();
        }
    }
}
