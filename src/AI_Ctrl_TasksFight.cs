/*
 * Holds the fight-state task actions. Fight reloads weapon availability through fightCtrl.ReInit,
 * starts the fight mode and records the scenario as the controller's current task. DefaultModule
 * stops every coroutine on the controller and leaves the walker stopped, with a static AI target.
 * TryToStealAuto polls the distance to the target and runs CheckCar within 3.5 units, and
 * stopCheckCar makes it wait 3 seconds between checks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AI_Ctrl_TasksFight 
{
    private AI_Ctrl_TasksFightHandler handler;

    public WalkerController walker;

    /// <summary>
    /// Gate for the polling loop. While it is true CheckCar is not called, and the loop clears it
    /// after a 3 second wait.
    /// </summary>
    private bool stopCheckCar;

    

    public void InitTaskModule(AI_Ctrl_TasksFightHandler set)
    {
        handler = set;
        walker = handler.ctrl.lines;

    }

    public void DefaultModule()
    {
        // StopAllCoroutines stops every coroutine started on that controller, including ones
        // started by other modules.
        handler.ctrl.StopAllCoroutines();
        walker.AI.AITypeTarget = ImprovedAICharacterControl.TypeAITarget.Static;
        walker.IgnoreWalking = false;
        walker.AI.Stop();
        stopCheckCar = false;
        }

    public void RegisterTask(AI_NPC_FightScenario type) {
        // Stores the scenario as its enum and also as an int in currTask.
        handler.ctrl.currFightTask = type;
        handler.ctrl.currTask = (int)type;
    }

    public void Fight(AI_NPC_FightScenario type) {
        handler.fightCtrl.ReInit();
        handler.fightCtrl.LaunchFight();
        // Setting the gate stops the distance poll from calling CheckCar until its next 3 second
        // wait has passed.
        stopCheckCar = true;
        RegisterTask(type);
    }

    IEnumerator TryToStealAuto() {

        while (true) {
            yield return null;
            if (handler.targetDist <= 3.5f && !stopCheckCar) {
                stopCheckCar = true;
                CheckCar();
            }

            while (stopCheckCar) {
                yield return new WaitForSeconds(3);
                stopCheckCar = false;
            }
        }

    }

    /// <summary>
    /// A missing target, or a target tagged something other than Player or AI, sends the task
    /// manager back to the relevant state with a line.
    /// </summary>
    private void CheckCar() {
        if (handler.targetTF == null) {
            handler.ctrl.taskManager.TM_Relevant(true);
            return;
        }

        string tag = handler.targetTF.gameObject.tag;

        if(tag != "Player" && tag != "AI") {
            handler.ctrl.taskManager.TM_Relevant(true);
            return;
        }

        if(tag == "Player" && !handler.ctrl.irresistibleForceActive) {


            // Searches the children of the player object, inactive ones included. If no
            // CharacterInfo is found it logs and returns.
            CharacterInfo info = Player.CurrentObjectPlayerControl.GetComponentInChildren(typeof(CharacterInfo), true) as CharacterInfo;
            if (info == null)
            {
                Debug.Log("NPC: charnull");
                return;
            }
        }

    }

}
