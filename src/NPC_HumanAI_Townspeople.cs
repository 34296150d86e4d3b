/*
 * Configures a townsperson NPC for the shared human AI. Awake copies this component's relevant
 * state and task into NPC_HumanAI_Controller, which must be on the same object. While enabled,
 * each NPC_AI_EventSetDefault from NPC_AI_Main does the rest. It applies random behaviour options,
 * may give the NPC a weapon, and fills the base's dictionaries of allowed states, tasks, fear
 * points and agro points, marking every entry true.
 */
using UnityEngine;

public class NPC_HumanAI_Townspeople : MonoBehaviour
{

    #region PublicVariable
    /// <summary>
    /// Set from outside. SetWeaponEquip reads both properties when deciding whether to arm the NPC.
    /// </summary>
    public bool IsCop { get; set; }
    public bool GiveRandWeapon { get; set; }
    public AI_NPC_States relevantState = AI_NPC_States.FreedomState;
    public int relevantTask = 1;
    #endregion
    #region PrivateVariable
    private NPC_AI_Main npc_main;
    private NPC_HumanAI_Base human_base;
    private NPC_HumanAI_Controller ctrl;
    /// <summary>
    /// The weapon given when arming. SetDefaultWeapon changes it, and G_17 is its initial value.
    /// </summary>
    private WeaponsKinds weapon = WeaponsKinds.G_17;
    #endregion
    #region StartFunction
    private void Awake()
    {
        npc_main = GetComponent<NPC_AI_Main>();
        human_base = GetComponent<NPC_HumanAI_Base>();
        ctrl = GetComponent<NPC_HumanAI_Controller>();
        // Done in Awake, so the controller holds these values before GoRelevant or a car exit
        // reads them.
        SetRelevantTask();
    }
    private void SetRelevantTask()
    {
        ctrl.relevantState = relevantState;
        ctrl.relevantTaskName = relevantTask;
    }
    #endregion

    #region Event
    private void OnEnable()
    {
        // Subscribed only while enabled, so a disabled NPC ignores default-setting events.
        npc_main.NPC_AI_EventSetDefault += NPC_InitDefault;
    }

    private void OnDisable()
    {
        npc_main.NPC_AI_EventSetDefault -= NPC_InitDefault;
    }

    private void NPC_InitDefault(NPC_AI_MLifeForm formSet, NPC_AI_MOccupation jobSet, NPC_AI_MBehavior behaviorSet)
    {
        human_base.SetRNDoptions(behaviorSet);

        // Called without an argument, so the random branch always runs here, and the weapon field
        // decides which weapon is given.
        SetWeaponEquip();

        AddStates();

        AddAllStatesTasks();

        AddTasksFreedom();

        AddTasksFears();

        AddTaskFight();

        AddFearPoints();

        AddAgroPoints();
    }

    /// <summary>
    /// G_17 in the parameter means no explicit weapon. An explicit other weapon always arms the
    /// NPC. Otherwise rnd is 0 to 9, and a non-cop with GiveRandWeapon set stays unarmed for 0 to
    /// 6. For example, rnd 4 gives no weapon, while rnd 8 arms with the weapon field. Cops, and
    /// non-cops with GiveRandWeapon unset, are always armed.
    /// </summary>
    private void SetWeaponEquip(WeaponsKinds _weapon = WeaponsKinds.G_17)
    {
        if (_weapon != WeaponsKinds.G_17)
        {
            weapon = _weapon;
        }
        else
        {
            int rnd = Random.Range(0, 10);

            if (!IsCop && rnd <= 6 && GiveRandWeapon)
                return;
        }

        ctrl.haveWeapon = true;
        ctrl.npcWeapon = weapon;
        // The weapon gets 100 rounds and is then set to unlimited ammo.
        ctrl.character.Inventory.Weapons.AddWeapon(weapon);
        ctrl.character.Inventory.Weapons.AddWeaponAmmo(weapon, 100, true);
        ctrl.character.Inventory.Weapons.SetUnlimitedAmmo(weapon, true);
    }

    /// <summary>
    /// Only stores the choice. It takes effect at the next NPC_InitDefault.
    /// </summary>
    public void SetDefaultWeapon(WeaponsKinds _weapon)
    {
        weapon = _weapon;            
    }

    /// <summary>
    /// Every key is added with true. These entries define which states, tasks and points this NPC
    /// may use.
    /// </summary>
    private void AddStates()
    {
        human_base.dict_States.Add(AI_NPC_States.CurrentState, true);
        human_base.dict_States.Add(AI_NPC_States.FearState, true);
        human_base.dict_States.Add(AI_NPC_States.FightingState, true);
        human_base.dict_States.Add(AI_NPC_States.FreedomState, true);
        human_base.dict_States.Add(AI_NPC_States.NullState, true);
    }

    private void AddAllStatesTasks()
    {
        human_base.dict_SimpleTasks.Add(AI_NPC_SimpleTasks.TaskDeath, true);
        human_base.dict_SimpleTasks.Add(AI_NPC_SimpleTasks.NullTask, true);
        human_base.dict_SimpleTasks.Add(AI_NPC_SimpleTasks.TaskInverseLine, true);
        human_base.dict_SimpleTasks.Add(AI_NPC_SimpleTasks.TaskLostLine, true);
        human_base.dict_SimpleTasks.Add(AI_NPC_SimpleTasks.TaskExitCar, true);
        human_base.dict_SimpleTasks.Add(AI_NPC_SimpleTasks.TaskCarPushMe, true);
    }

    private void AddTasksFreedom()
    {
        human_base.dict_FreedomTasks.Add(AI_NPC_FreedomScenario.ScenarioWalkOnCity, true);
        human_base.dict_FreedomTasks.Add(AI_NPC_FreedomScenario.ScenarioLookAtTF, true);
        human_base.dict_FreedomTasks.Add(AI_NPC_FreedomScenario.ScenarioPushWithTarget, true);
        human_base.dict_FreedomTasks.Add(AI_NPC_FreedomScenario.ScenarioStopAndAfterSay, true);
        human_base.dict_FreedomTasks.Add(AI_NPC_FreedomScenario.Null, true);
        human_base.dict_FreedomTasks.Add(AI_NPC_FreedomScenario.ScenarioIdle, true);
        human_base.dict_FreedomTasks.Add(AI_NPC_FreedomScenario.ScenarioSaySomething, true);
        human_base.dict_FreedomTasks.Add(AI_NPC_FreedomScenario.ScenarioDefaulTask, true);
    }

    private void AddTasksFears()
    {
        human_base.dict_FearTasks.Add(AI_NPC_FearScenario.ScenarioFearAndLineRun, true);
        human_base.dict_FearTasks.Add(AI_NPC_FearScenario.ScenarioFearAndNotLineRun, true);
        human_base.dict_FearTasks.Add(AI_NPC_FearScenario.ScenarioFearStopAndScream, true);
        human_base.dict_FearTasks.Add(AI_NPC_FearScenario.Null, true);
        human_base.dict_FearTasks.Add(AI_NPC_FearScenario.ScenarioRandomFear, true);
    }

    private void AddTaskFight()
    {
        human_base.dict_FightTasks.Add(AI_NPC_FightScenario.Null, true);
        human_base.dict_FightTasks.Add(AI_NPC_FightScenario.ScenarioFight, true);
    }

    private void AddFearPoints()
    {
        human_base.dict_FearPoints.Add(AI_NPC_FearPoints.Fear_TakeDamage, true);
        human_base.dict_FearPoints.Add(AI_NPC_FearPoints.Fear_LowHP, true);
        human_base.dict_FearPoints.Add(AI_NPC_FearPoints.Fear_MassivePanic, true);
        human_base.dict_FearPoints.Add(AI_NPC_FearPoints.Fear_OnTarget, true);
        human_base.dict_FearPoints.Add(AI_NPC_FearPoints.Fear_StealVehicle, true);
        human_base.dict_FearPoints.Add(AI_NPC_FearPoints.Fear_Something, true);
        human_base.dict_FearPoints.Add(AI_NPC_FearPoints.Fear_ShootsRandomPlus, true);
        human_base.dict_FearPoints.Add(AI_NPC_FearPoints.Null, true);
    }

    private void AddAgroPoints()
    {
        human_base.dict_AgroPoints.Add(AI_NPC_AgroPoints.Null, true);
        human_base.dict_AgroPoints.Add(AI_NPC_AgroPoints.Agro_PushHim, true);
        human_base.dict_AgroPoints.Add(AI_NPC_AgroPoints.Agro_Something, true);
        human_base.dict_AgroPoints.Add(AI_NPC_AgroPoints.Agro_StealVenchile, true);
        human_base.dict_AgroPoints.Add(AI_NPC_AgroPoints.Agro_TakeDMG, true);
        human_base.dict_AgroPoints.Add(AI_NPC_AgroPoints.Agro_HearsShoot, true);
        human_base.dict_AgroPoints.Add(AI_NPC_AgroPoints.Agro_FirstDMG, true);
    }
    #endregion
}
