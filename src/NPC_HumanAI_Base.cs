/*
 * Holds the per-NPC data shared by human AI behaviours: a list of equipment entries, flag
 * dictionaries keyed by each state, scenario and point enum, and the random rolls for behaviour
 * and voice. Awake caches the NPC_AI_Main on the same object. SetRNDoptions writes rolled values
 * back into it when its random-on-start flags are set.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Plain record of one weapon an NPC carries; the damage arrives as an int and is stored as a
/// float.
/// </summary>
public class AI_EquipmentWeapon
{
    public WeaponsKinds name;
    public AI_EquipmentType type;
    public float attackSpeed;
    public float weapDMG;

    public AI_EquipmentWeapon(WeaponsKinds newName, AI_EquipmentType newType, float newAtkSpeed, int newWeapDMG)
    {
        name = newName;
        type = newType;
        attackSpeed = newAtkSpeed;
        weapDMG = newWeapDMG;
    }
}

public class NPC_HumanAI_Base : MonoBehaviour
{
    [HideInInspector]
    public NPC_AI_Main npc_main;
    public List<AI_EquipmentWeapon> weapon = new List<AI_EquipmentWeapon>();

    public Dictionary<AI_NPC_States, bool> dict_States = new Dictionary<AI_NPC_States, bool>();
    public Dictionary<AI_NPC_FreedomScenario, bool> dict_FreedomTasks = new Dictionary<AI_NPC_FreedomScenario, bool>();
    public Dictionary<AI_NPC_FearScenario, bool> dict_FearTasks = new Dictionary<AI_NPC_FearScenario, bool>();
    public Dictionary<AI_NPC_FightScenario, bool> dict_FightTasks = new Dictionary<AI_NPC_FightScenario, bool>();
    public Dictionary<AI_NPC_SimpleTasks, bool> dict_SimpleTasks = new Dictionary<AI_NPC_SimpleTasks, bool>();
    public Dictionary<AI_NPC_FearPoints, bool> dict_FearPoints = new Dictionary<AI_NPC_FearPoints, bool>();
    public Dictionary<AI_NPC_AgroPoints, bool> dict_AgroPoints = new Dictionary<AI_NPC_AgroPoints, bool>();

    private void NPC_HumanGetRNDBehavior()
    {
        // Range(0, 99) yields 0 to 98, so 16 of the 99 values give Aggresive, 35 give Neutral and
        // 48 give Cowardly. A roll of 50 is still Neutral.
        int behaviorRND = UnityEngine.Random.Range(0, 99);

        if (behaviorRND <= 15)
        {
            npc_main.npc_AI_Behavior = NPC_AI_MBehavior.Aggresive;
        }

        if (behaviorRND > 15 && behaviorRND <= 50)
        {
            npc_main.npc_AI_Behavior = NPC_AI_MBehavior.Neutral;
        }

        if (behaviorRND > 50)
        {
            npc_main.npc_AI_Behavior = NPC_AI_MBehavior.Cowardly;
        }

    }
    private void NPC_HumanGetRNDvoice()
    {
        // The upper bound is exclusive, so the roll is 0, 1 or 2 and each voice is equally likely.
        int voiceRND = UnityEngine.Random.Range(0, 3);

        if (voiceRND == 0)
        {
            npc_main.npc_AI_VoiceSelect = NPC_AI_MVoiceSelector.Voice1;
        }

        if (voiceRND == 1)
        {
            npc_main.npc_AI_VoiceSelect = NPC_AI_MVoiceSelector.Voice2;
        }

        if (voiceRND == 2)
        {
            npc_main.npc_AI_VoiceSelect = NPC_AI_MVoiceSelector.Voice3;
        }
    }

    public void SetRNDoptions(NPC_AI_MBehavior behaviorSet)
    {
        // Each roll happens only when its flag on npc_main is set; otherwise the values set in the
        // inspector stand.
        if (npc_main.npc_AI_RandomBehaviorOnStart == true)
        {
            NPC_HumanGetRNDBehavior();
        }
        if (npc_main.npc_AI_RandomVoiceOnStart == true)
        {
            NPC_HumanGetRNDvoice();
        }
    }
    //----------------------------------------------------------------

    public void AddEquipment(WeaponsKinds name, AI_EquipmentType type, float atkSpeed, int dmg)
    {
        // Entries are appended without checks, so the same weapon kind can appear more than once.
        weapon.Add(new AI_EquipmentWeapon(name, type, atkSpeed, dmg));
    }

    /// <summary>
    /// A subclass that overrides Awake must call this base version, or npc_main stays null and
    /// SetRNDoptions throws.
    /// </summary>
    protected virtual void Awake()
    {
        npc_main = GetComponent<NPC_AI_Main>();
    }
    protected virtual void Start()
    {
    }
}
