/*
 * Switches a character's physics and layer state between alive and dead. On death it takes the
 * character out of any vehicle, moves the sender's object to the dead layer, makes the rigidbody
 * kinematic, disables the collider and forces a back fall. SetDefault undoes this and refills
 * health. Awake caches CharacterInfo and the live layer before Start subscribes to the LifeControl
 * events, and Update forces non-player corpses into a fall. BigCrash starts a delayed coroutine
 * that hands crashed NPCs back to their AI.
 */
using UnityEngine;

public class Character : MonoBehaviour
{
    private CharacterInfo character;
    /// <summary>
    /// Layer read in Awake, before any death can change it, and written back by SetDefault.
    /// </summary>
    private int defaultLiveLayer;
    private int DeadUnitLayer = 13;

    private void Awake()
    {
        character = GetComponent<CharacterInfo>();
        defaultLiveLayer = character.GO.layer;
    }

    private void Start()
    {
        character.LifeControl.AfterDeath += ChangeLayerAfterDeath;
        character.LifeControl.AfterResurrection += OnRes;
    }


    private void OnEnable()
    {
    }

    public void BigCrash(VehicleInfo vehInfo)
    {
        // Example: a 2.5 s stand-up delay plus a 1.05 s second delay means the NPC AI resumes
        // about 3.55 s after the crash.
        var timeToStandUp = Random.Range(2f, 3f);
        StartCoroutine(StandUp(timeToStandUp, Random.Range(1f,	1.1f),vehInfo));
    }

    private System.Collections.IEnumerator StandUp(float timeToStandUp, float timeToGoInVehicle, VehicleInfo vehInfo)
    {
        yield return new WaitForSeconds(timeToStandUp);
        // The player only waits out the first delay. Only non-player characters that have an
        // NPC_AI re-register with WalkerMetaController, re-enable lines and re-issue their stored
        // task.
        if (character.GO != Player.Info.GO)
        {
            yield return new WaitForSeconds(timeToGoInVehicle);
            if (character.NPC_AI != null)
            {
                WalkerMetaController.I.InsertPeople(character.GO);
                character.NPC_AI.lines.enabled = true;
                character.NPC_AI.taskManager.TM_TaskSet(character.NPC_AI.relevantState, character.NPC_AI.relevantTaskName, character.NPC_AI.relevantForce);
            }
        }
    }

    /// <summary>
    /// Restores the live state: layer, collider, non-kinematic body and movement. The player also
    /// gets full health, vehicle detection and their current weapon re-equipped. Other characters
    /// get health and armor only when isLife is true. Does nothing if the character's object is
    /// null.
    /// </summary>
    public void SetDefault(bool isLife = true)
    {
        if (character.GO == null)
            return;
        character.GO.layer = defaultLiveLayer;
        character.CLD.enabled = true;
        character.RB.isKinematic = false;
        character.MoveControl.SetDefault();
        if (Player.Info.GO == gameObject)
        {
            character.LifeControl.SetMaxHealth();
            character.GetCarControl.BeginDetectVehicle();
            character.Inventory.Weapons.SetCurrentWeapon((WeaponsSubTypes)character.Inventory.Weapons.CurrentSubTypeWeapon);
        }
        else if (isLife)
        {
            character.LifeControl.SetMaxHealth();
            character.LifeControl.SetMaxArmor();
        }
    }

    public void SetDefault(Vector3 pos, Quaternion rot, bool isLife = true)
    {
        SetDefault(isLife);
        // The transform is placed after the reset, so it is moved while the body is no longer
        // kinematic.
        character.TF.position = pos;
        character.TF.rotation = rot;
    }

    private void OnCollisionEnter(Collision coll)
    {
        CollisionManager.CollisionEnterCharacter(character, coll, true);
    }

    /// <summary>
    /// Resurrection only re-enables auto get-up; layer, collider and physics come back through
    /// SetDefault.
    /// </summary>
    private void OnRes(object sender, ResurrectionArgs args)
    {
        character.MoveControl.Parameters.AutoGetUp = true;
    }

    private void Update()
    {
        if (Player.Info.GO == character.GO)
            return;
        // Backs up ChangeLayerAfterDeath: every frame, any dead non-player that is not already
        // falling is pushed into a back fall, with auto get-up turned off.
        if (!character.LifeControl.Lived && 
            !character.MoveControl.IsFallState)
        {
            character.MoveControl.SetFallState(CharacterFallState.FallBack);
            character.MoveControl.Parameters.AutoGetUp = false;
        }
    }

    private void ChangeLayerAfterDeath(object sender, DeathArgs args)
    {
        // Leaves the vehicle before the layer and physics change, so the fall starts outside it.
        if (character.GetCarControl != null)
            character.GetCarControl.GetOutOfVehicle(MotoVisualRemove.Fall, false);
        (sender as MonoBehaviour).gameObject.layer = DeadUnitLayer;
        character.RB.isKinematic = true;
        character.CLD.enabled = false;
        character.MoveControl.Parameters.AutoGetUp = false;
        character.MoveControl.SetFallState(CharacterFallState.FallBack);
    }

    private void OnDisable()
    {
        CancelInvoke();
    }
}
