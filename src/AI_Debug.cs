/*
 * Debug component that must sit on the same GameObject as NPC_HumanAI_Controller, because Awake
 * finds the controller with GetComponent. Its inspector fields set up the arguments, and its
 * public methods send orders, damage, weapons and aggression or fear points to that controller.
 * Most orders pass raw task numbers that the state handlers cast to their scenario enums, along
 * with the forceTask flag. Update can log the squared distance to the player every frame, or drive
 * a panic run away from the player.
 */
using UnityEngine;

public class AI_Debug : MonoBehaviour {


    AI_Debug debugScr;
    NPC_HumanAI_Controller ctrl;


    [Header("Подготовка")]

    public bool forceTask;
    /// <summary>
    /// Used both as the fear amount and, when cast to AI_NPC_FearPoints, as the second argument of
    /// PlusFearPoint.
    /// </summary>
    public int fearPoint;
    public int damage;
    public Transform attackTF;
    public Transform dangerTF;
    public Transform moveTF;
    public Transform followTF;
    public Transform lookTF;

    public WeaponsKinds weapADD;
    
    [Header("Выполнение тасков")]
    public AI_NPC_States states;
    public AI_NPC_ExitOrderTypo exitTypo;
    public int task;

    public UIGamePanel pan;
    public bool panicRUN;
    public bool showAngle;
    public bool showDistance;

    private void Awake()
    {
        ctrl = GetComponent<NPC_HumanAI_Controller>();
    }

    private void Update()
    {
       
        if (showAngle)
        {
            Vector3 target = Player.CurrentObjectPlayerControl.position;
            Vector3 obj = transform.position;
          
        }

        if (showDistance)
        {
            float x, y, z;
            x = Player.CurrentObjectPlayerControl.position.x;
            y = Player.CurrentObjectPlayerControl.position.y;
            z = Player.CurrentObjectPlayerControl.position.z;
            float targetDist = (ctrl.CharTF.position.x - x) * (ctrl.CharTF.position.x - x) +
                        (ctrl.CharTF.position.y - y) * (ctrl.CharTF.position.y - y) +
                        (ctrl.CharTF.position.z - z) * (ctrl.CharTF.position.z - z);
            // Logs the squared distance, so it can be compared with the freedom handler's limit of
            // 17 without taking a square root.
            Debug.Log(targetDist);
        }
 
        if (panicRUN)
        {
            // Aims at a point 75 times the player-to-NPC offset beyond the NPC. Example: with the
            // player 2 units east, the destination is 150 units west. This runs every frame while
            // the flag is on.
            Vector3 lookPos = transform.position + (transform.position - Player.CurrentObjectPlayerControl.position) * 75f;
            ctrl.lines.AI.TypeMove = TypeLinearMove.Run;
            ctrl.lines.AI.Agent.SetDestination(lookPos);
           
        }
    }

    public void AddWeapon()
    {
        // Adds a G_17 as range equipment, then ReInit reloads fight mode and melee stats from the
        // equipment.
        ctrl.AddEquipment(WeaponsKinds.G_17, AI_EquipmentType.RangeWeap, 2f, 15);
        ctrl.fightHandler.fightCtrl.ReInit();
    }

    public void WeaponBTN()
    {
        // Unlike AddWeapon, this sets haveWeapon directly and fills the inventory with 100 rounds
        // of unlimited ammo. SetAvialableFightMode then sees haveWeapon and turns on canShoot.
        ctrl.haveWeapon = true;
        ctrl.npcWeapon = weapADD;

        CharacterInventory inventory = ctrl.character.Inventory;
        inventory.Weapons.AddWeapon(weapADD);
        inventory.Weapons.AddWeaponAmmo(weapADD, 100, false);
        inventory.Weapons.SetUnlimitedAmmo(weapADD, true);
        ctrl.fightHandler.fightCtrl.SetAvialableFightMode();
    }

    public void TestBTN()
    {
        Debug.Log("TEST");
        Debug.Log(ctrl.character.AI.Agent.updateRotation);
        ctrl.character.MoveControl.SetDefault();
    }

    /// <summary>
    /// Switches the controller's debugON flag. The fight target is logged only when switching on.
    /// </summary>
    public void OrderDebug()
    {
        if (ctrl.debugON)
        {
            Debug.Log("Debug OFF");
            ctrl.debugON = false;
        }
        else
        {
            Debug.Log("Debug ON");
            Debug.Log("AI_INFO: fight target:" + ctrl.fightHandler.targetTF);
            ctrl.debugON = true;
        }
    }

    public void OrderFindLine()
    {
        ctrl.NPC_Order(AI_NPC_States.CurrentState, 3, forceTask);
    }

    public void OrderGoWalk()
    {
        Debug.Log("Order: Go walk");
        ctrl.NPC_Order(AI_NPC_States.FreedomState, 1, forceTask);
    }

    public void OrderInverseLine()
    {
        ctrl.NPC_Order(AI_NPC_States.CurrentState, 2, forceTask);
    }

    public void OrderFear()
    {
        ctrl.fearHandler.dangerTF = dangerTF;
        Debug.Log("Order:Fear on Lines");
        ctrl.NPC_Order(AI_NPC_States.FearState, 1, forceTask);
    }

    public void OrderIdle()
    {
        Debug.Log("Order:Idle");
        ctrl.NPC_Order(AI_NPC_States.FreedomState, 7, forceTask);
    }

    public void OrderPlusAgro()
    {
        // 25 equals the aggressive limit, so with a weapon one call starts a fight for an
        // aggressive NPC. A neutral NPC needs 35, and an NPC with no weapon ignores the call.
        ctrl.fightHandler.points.agroSomething = 25;
        ctrl.fightHandler.points.PlusAgroPoint(AI_NPC_AgroPoints.Agro_Something);
    }

    public void OrderPlusFear()
    {
        ctrl.fearHandler.points.fearSomething = fearPoint;
        ctrl.fearHandler.points.PlusFearPoint(AI_NPC_FearPoints.Fear_Something, (AI_NPC_FearPoints)fearPoint);
    }

    public void OrderMinusFear()
    {
        ctrl.fearHandler.points.fearSomething = -fearPoint;
        ctrl.fearHandler.points.PlusFearPoint(AI_NPC_FearPoints.Fear_Something, (AI_NPC_FearPoints)fearPoint);
    }

    public void OrderDMG() {
        ctrl.character.LifeControl.SetDamage(damage);
    }

    public void OrderKill() {
        // 10000 damage is meant to kill outright.
        ctrl.character.LifeControl.SetDamage(10000);
    }

    public void OrderLookAtTarget() {
        ctrl.simpleTaskHandler.lookTF = lookTF;
    }

    public void OrderAttackIt() {
        ctrl.fightHandler.targetTF = attackTF;
        ctrl.NPC_Order(AI_NPC_States.FightingState, 1, forceTask);
    }

    public void OrderEnterProcess() {
        // Sends any state and task number chosen in the inspector. OrderExitProcess uses the same
        // pair along with an exit type.
        ctrl.NPC_Order(states, task, forceTask);
    }

    public void OrderExitProcess()
    {
        ctrl.NPC_OrderExitTaskManager(states, task, exitTypo);
    }
}
