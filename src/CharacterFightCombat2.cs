/*
 * Combat state that, while active, turns attack input into ground-state changes and an action
 * number, and starts the attack when an animation event reports an Attack start.
 */
using UnityEngine;
class CharacterFightCombat2 : IState
{
    public int CurAttack = 0;
    public int NextAttack = 0;
    CharacterCombat CombatControl;
    ThirdPersonCharacter MainControl;
    CharacterInfo Info;
    bool isActive;

    /// <summary>
    /// Takes the move control and the combat control from info; Init can replace the combat control
    /// later.
    /// </summary>
    public CharacterFightCombat2(CharacterInfo info, float timeToWaitAttack)
    {
        this.Info = info;
        this.MainControl = info.MoveControl;
        this.CombatControl = info.CombatControl;
    }

    public void Init(CharacterCombat combat)
    {
        CombatControl = combat;
    }

    void OnAnimationStart(int id)
    {
        var weaponAct = (CharacterWeaponCombat)id;
        switch (weaponAct)
        {
            case CharacterWeaponCombat.Attack:
                StartAttack();
                break;
            default: break;
        }
    }
    /// <summary>
    /// Moves the queued attack into CurAttack and sends 3 times it as the action (NextAttack 1
    /// gives 3, 0 gives 0), then clears the queue.
    /// </summary>
    void StartAttack()
    {
        CombatControl.CurrentState = CharacterWeaponCombat.Attack;

        CurAttack = NextAttack;
        int action = 3 * NextAttack;
        MainControl.Input.SetAction(action);
        Info.Anim.SetInteger(CharAnimHashes.i_Action, action);
        NextAttack = 0;
    }
    /// <summary>
    /// Subscribes to animation start events and crossfades layer 1 to combat state 6; Exit
    /// unsubscribes, so the two calls must be paired.
    /// </summary>
    public void Start()
    {
        Info.AW.AnimStart += OnAnimationStart;

        Info.Anim.CrossFadeInFixedTime(CharAnimHashes.CombatStates[6], 0.25f, 1);
        isActive = true;
    }

    public void Exit()
    {
        isActive = false;
        Info.AW.AnimStart -= OnAnimationStart;
        NextAttack = 0;
        Info.Anim.CrossFadeInFixedTime(CharAnimHashes.CombatStates[7], 0.25f, 1);
    }
    bool CheckInCloseObstacle(out Collider[] clds)
    {
        clds = null;
        return false;
    }
    public void Update()
    {
        if (!isActive) return;

        if (CombatControl.InputData.Attack == 1)
        {
            var input = MainControl.Input;
            var gmptyState = MainControl.StateGround;
            // The ground state is read once, so an attack pressed in Move only switches to Fight
            // on this update; the Fight branch acts on a later press.
            if (gmptyState == CharacterGroundState.Move)
            {
                input.SetTypeMove(CharacterMoveType.Free2D);
                input.SetGroundState(CharacterGroundState.Fight);
                input.SetStateMove(CharacterMoveState.Stand);
            }
            if (gmptyState == CharacterGroundState.Fight)
            {
                NextAttack = CurAttack;
                if (CurAttack == 0)
                    input.SetAction(3);
                CurAttack = 1;
            }
        }
        // The attack flag is consumed on every active update, whether or not it was handled.
        CombatControl.InputData.Attack = 0;
    }
}
