/*
 * Chooses and runs the NPC's fight mode. SetAvialableFightMode sets canShoot from the controller's
 * haveWeapon flag. SetMeleeWeapon loads fist values and then overwrites them from the controller's
 * melee equipment. LaunchFight finds the target's "AimPoint" and starts a shooting or melee mode.
 * ExitFight and ExitToRelevant stop every controller coroutine and end the mode, and
 * ExitToRelevant also tells the task manager to leave the fighting state. Call ReInit before
 * LaunchFight after the weapons change, as TasksFight.Fight does.
 */
using UnityEngine;


[System.Serializable]
public class NPC_AI_FightController {
    public AI_Ctrl_TasksFightHandler handler;
    public Transform target;
    public I_AI_FightMode mode;


    public bool canShoot;
    public WalkerController walker;

    //Ближний бой
    public float meleeAtkSpeed;
    public float meleeDMG;

    //Дальний бой
    public float rangeAtkSpeed;
    public float rangeDMG;

    //Кулак
    const float fistAtkSpeed = 1.7f;
    const float fistDMG = 2f;

    public void InitModule(AI_Ctrl_TasksFightHandler set) {
        handler = set;
        walker = handler.ctrl.lines;
        SetAvialableFightMode();
        SetMeleeWeapon();
    }

    public void ReInit() {
        SetAvialableFightMode();
        SetMeleeWeapon();
    }


    public void SetAvialableFightMode() {
        canShoot = handler.ctrl.haveWeapon ? true : false;
        if (canShoot)
        {
            // Passes the current rangeAtkSpeed back in, so the value stays the same. The 0.5
            // default applies only when SetRangeWeapon is called without an argument.
            SetRangeWeapon(rangeAtkSpeed);
        }
        else
        {
            SetMeleeWeapon();
        }
    }

    void SetMeleeWeapon()
    {
            // Fist values (1.7 speed, 2 damage) are the fallback. Each MeleeWeap entry overwrites
            // them, so the last one in the list wins.
            meleeAtkSpeed = fistAtkSpeed;
            meleeDMG = fistDMG;
            foreach (AI_EquipmentWeapon equip in handler.ctrl.weapon) {
                    if(equip.type == AI_EquipmentType.MeleeWeap) {
                    meleeAtkSpeed = equip.attackSpeed;
                    meleeDMG = equip.weapDMG;
                }
            }
      }

    public void SetRangeWeapon(float speed = 0.5f)
    {
        rangeAtkSpeed = speed;
    }


    public void LaunchFight()
    {
         // The target is taken from the fight handler's targetTF each time a fight is launched.
         target = handler.targetTF.FindAimTF("AimPoint");
        
        if (canShoot)
        {
            // A new mode object is created on every launch, and any earlier one is replaced
            // without calling its ExitFight.
            mode = new NPC_AI_FightShooting();
        }
        else
        {
            if (!canShoot)
            {
                mode = new NPC_AI_FightMelee();
            }

            

        }

        mode.StartFight(this);
    }

    public void ExitFight(){

        // With no mode there is nothing to end, so a second call returns without stopping
        // coroutines.
        if (mode == null)
        {
            return;
        }

        handler.ctrl.StopAllCoroutines();
        mode.ExitFight();
        mode = null;

        }

    public void ExitToRelevant() {
        handler.ctrl.StopAllCoroutines();
        mode.ExitFight();
        mode = null;
        // Exits the fighting state with task 0 and the ExitToRelevant order type.
        handler.ctrl.taskManager.TM_ExitProcess(AI_NPC_States.FightingState, 0, AI_NPC_ExitOrderTypo.ExitToRelevant);
    }
}
