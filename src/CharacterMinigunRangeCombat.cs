/*
 * Ranged combat variant that selects transitions exactly as its base does, but it also runs the
 * current state's entry action on every update while that state is Attack.
 */
using UnityEngine;
public class CharacterMinigunRangeCombat : CharacterRangeCombat
{
    public CharacterMinigunRangeCombat() : base() { }
    /// <summary>
    /// Both constructors go through the base constructor, which runs Init to build the shared
    /// tables.
    /// </summary>
    public CharacterMinigunRangeCombat(CharacterCombat CombatControl, IRangeWeapon weapon) : base(CombatControl, weapon) { }

    public override void Update()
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
                if (oldState != nextState)
                {
                    CombatControl.Transition.Cancel();
                }

                CombatControl.NextState = newState;
                CombatControl.Transition.Start(curStateInfo.speedTrans[targetState]);

                if (curStateInfo.speedAnimTrans[targetState] >= 0)
                    CombatControl.Anim.CrossFadeInFixedTime(CharAnimHashes.CombatStates[targetState], curStateInfo.speedAnimTrans[targetState], 1);
            }
        }
        // With the base table, Attack's entry action fires the weapon, so weapon.Fire is called on
        // every update spent in Attack, not only on entry.
        if (CombatControl.CurrentState == CharacterWeaponCombat.Attack || curState != CombatControl.CurrentState)
        {
            statesInfo[(int)CombatControl.CurrentState].ActionStart();
        }
    }
}
