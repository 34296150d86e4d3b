/*
 * Holds the actions an NPC takes in the freedom state: walking a line, idling, looking at a target
 * with head IK, stopping to talk, reacting to a push, and random attacks by aggressive NPCs. The
 * handler reports distance-zone changes through FreedomZoneChanged. Entering personal space can
 * start a talk scenario, and leaving it ends the look and returns to the relevant state after 2
 * seconds. Several actions end through delayed coroutines on the controller that call the task
 * manager later, and RegisterTask records the scenario that is running. randFight makes sure only
 * one random-attack loop runs, and DefaultModule stops all controller coroutines and clears it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AI_Ctrl_TasksFreedom {

    private AI_Ctrl_TasksFreedomHandler handler;
    private WalkerController walker;

    /// <summary>
    /// Handle of the running RandomAttackAgressive loop, or null if none is running. RandomAttack
    /// checks it before starting another loop.
    /// </summary>
    private Coroutine randFight;

    public void InitTaskModule(AI_Ctrl_TasksFreedomHandler set) {
        handler = set;
        walker = handler.ctrl.lines;
    }

    /// <summary>
    /// Stopping every coroutine also ends any pending delayed exit and any look loop. The handle is
    /// cleared here because that loop is stopped too.
    /// </summary>
    public void DefaultModule() {
        handler.ctrl.StopAllCoroutines();
        randFight = null;
        InnerExit();
    }

    public void RegisterTask(AI_NPC_FreedomScenario type) {
        handler.ctrl.currFreedomTask = type;
        handler.ctrl.currTask = (int)type;
    }

    private void InnerExit() {

        ExitLookAtIt();
    }

    /// <summary>
    /// needLine is passed through unchanged to TM_Relevant after the wait.
    /// </summary>
    IEnumerator ExitToRelevantDelay(float timeDelay, bool needLine) {
        yield return new WaitForSeconds(timeDelay);
        handler.ctrl.taskManager.TM_Relevant(needLine);
    }

    IEnumerator ExitToOtherDelay(AI_NPC_FreedomScenario type, float timeDelay) {
        yield return new WaitForSeconds(timeDelay);
        // Moves to another freedom scenario, using the controller's relevantForce flag as the
        // force argument.
        handler.ctrl.taskManager.TM_TaskSet(AI_NPC_States.FreedomState, (int)type, handler.ctrl.relevantForce);
    }

    /// <summary>
    /// Turns the character toward the target for 4 seconds of frame time. The target's height is
    /// replaced by the character's own, so the character only turns around the vertical axis. A
    /// missing target falls back to the player.
    /// </summary>
    IEnumerator LookTFupdate() {
        float counter = 0;
        if (handler.freedomTargetTF == null) {
            handler.freedomTargetTF = Player.CurrentObjectPlayerControl;
        }
        while(counter < 4f) {
            Vector3 targetPostition = new Vector3(handler.freedomTargetTF.position.x,
                                                 handler.ctrl.CharTF.position.y,
                                                 handler.freedomTargetTF.position.z);
            handler.ctrl.CharTF.LookAt(targetPostition);
            counter += Time.deltaTime;
            yield return null;
        }
    }

    public void FreedomZoneChanged(AI_NPC_FreedomZones zone)
    {
        switch (zone)
        {
            case AI_NPC_FreedomZones.PersonalSpace:
                PersonalZoneScenaryGet();
                break;
            case AI_NPC_FreedomZones.FreeSpace:
                FreeZoneScenaryGet();
                break;
            default:
                break;
        }
    }

    private void PersonalZoneScenaryGet()
    {
        // Gives a 1 in 4 chance of any talk. Inside that, ScenarioSaySomething has a 1 in 4 chance
        // (1/16 overall) and ScenarioStopAndAfterSay has a 3 in 4 chance (3/16 overall). In the
        // remaining 12/16 nothing happens.
        int rnd = Random.Range(0, 4);
        if (rnd == 0)
        {
            rnd = Random.Range(0, 4);
            if (rnd == 0)
            {
                handler.ctrl.taskManager.TM_TaskSet(AI_NPC_States.FreedomState, (int)AI_NPC_FreedomScenario.ScenarioSaySomething, false);
            }
            else if (rnd > 0)
            {
                handler.ctrl.taskManager.TM_TaskSet(AI_NPC_States.FreedomState, (int)AI_NPC_FreedomScenario.ScenarioStopAndAfterSay, false);
            }
        }
       

    }

    private void FreeZoneScenaryGet() {
       
        ExitLookAtIt();
        handler.ctrl.StartCoroutine(ExitToRelevantDelay(2f, false));
    }

    public void LookAtIt(AI_NPC_FreedomScenario type) {
        handler.ctrl.npc_AI_IKSettings = AI_NPC_IK_Settings.LookAtTF;
        handler.ctrl.StartCoroutine(LookIKChecking());
    }

    /// <summary>
    /// Runs once a frame until npc_AI_IKSettings is Nothing. The first check waits one frame. A
    /// target within 90 degrees of the character's forward direction gets full-weight look IK with
    /// clamp 0.5, and a target further round resets the IK.
    /// </summary>
    IEnumerator LookIKChecking() {

        while (true)
        {
            yield return null;
            if (handler.ctrl.npc_AI_IKSettings == AI_NPC_IK_Settings.Nothing)
            {
                yield break;
            }

            if (handler.freedomTargetTF == null)
            {
                handler.freedomTargetTF = Player.CurrentObjectPlayerControl;
            }

            Vector3 targetDir = handler.freedomTargetTF.position - handler.ctrl.CharTF.position;
            float angle = Vector3.Angle(targetDir, handler.ctrl.CharTF.forward);
            
            if (angle <= 90)
            {
                handler.ctrl.character.IK.tl.LookOn = true;
                handler.ctrl.character.IK.tl.Target = handler.freedomTargetTF;
                handler.ctrl.character.IK.tl.Weight = 1f;
                handler.ctrl.character.IK.tl.Clamp = 0.5f;
            }
            else if (angle > 90)
            {
                handler.ctrl.character.IK.tl.Reset();
            }
        }

      }

    public void ExitLookAtIt() {
        // Setting Nothing makes LookIKChecking stop on its next frame, and Reset clears the head
        // IK straight away so it does not wait for that frame.
        handler.ctrl.npc_AI_IKSettings = AI_NPC_IK_Settings.Nothing;
        handler.ctrl.character.IK.tl.Reset();
    }

    /// <summary>
    /// The NPC stops and turns toward the target, and 1 second later the task manager switches it
    /// to ScenarioSaySomething. The 4 second turn keeps running through that switch.
    /// </summary>
    public void StopAndAfterSay(AI_NPC_FreedomScenario type) {
        walker.ChangeTypeMove(TypeLinearMove.Idle);
        walker.AI.Stop();
        handler.ctrl.StartCoroutine(LookTFupdate());
        handler.ctrl.StartCoroutine(ExitToOtherDelay(AI_NPC_FreedomScenario.ScenarioSaySomething, 1f));
        RegisterTask(type);
    }
        
    /// <summary>
    /// An aggressive NPC always plays the aggressive line. Others pick hello or a question, each
    /// with a 1 in 2 chance. Unlike the other actions it does not call RegisterTask, and it returns
    /// to relevant after 3.5 seconds.
    /// </summary>
    public void SaySomething() {
        if (handler.ctrl.npc_main.npc_AI_Behavior == NPC_AI_MBehavior.Aggresive)
        {
            handler.ctrl.npc_SoundController.SoundPlaySayAgro();
        }
        else
        {
            int rnd = Random.Range(0, 2);
            if (rnd == 0)
            {
                handler.ctrl.npc_SoundController.SoundPlaySayHello();
            }
            else if (rnd > 0)
            {
                handler.ctrl.npc_SoundController.SoundPlaySayQuestion();
            }
         }
        handler.ctrl.StartCoroutine(ExitToRelevantDelay(3.5f, false));
    }

    public void Idle(AI_NPC_FreedomScenario type) {
        walker.AI.Stop();
        walker.ChangeTypeMove(TypeLinearMove.Idle);
        RegisterTask(type);
    }

    public void DefaultTask(AI_NPC_FreedomScenario type) {
        this.walker.AI.Stop();
        this.walker.ChangeTypeMove(TypeLinearMove.Idle);
        // The walker is stopped and set to idle before it is asked to move near a lane.
        walker.MoveNearLane();
        RegisterTask(type);

    }

    public void LineWalking(AI_NPC_FreedomScenario type)
    {
        // Head IK is dropped before walking starts, so a previous look does not carry over into
        // the walk.
        InnerExit();
        walker.ChangeTypeMove(TypeLinearMove.Walk);
        walker.AI.Move();
        walker.GoNext();
        RegisterTask(type);
    }

    /// <summary>
    /// Only aggressive NPCs, and only one loop at a time; randFight is cleared when the module resets.
    /// </summary>
    public void RandomAttack() {
        // Only an aggressive NPC starts the loop, and only when no loop is already running.
        if (handler.ctrl.npc_main.npc_AI_Behavior == NPC_AI_MBehavior.Aggresive && randFight == null) {
            randFight = handler.ctrl.StartCoroutine(RandomAttackAgressive());
        }
    }

    IEnumerator RandomAttackAgressive() {
        while (true) {
            // Every 10 seconds, Random.Range(0, 15) gives 0 to 14, and values 0 to 2 trigger a
            // scan, a 3 in 15 or 20% chance. The loop never ends by itself; only stopping
            // coroutines ends it.
            yield return new WaitForSeconds(10);
            int rnd = Random.Range(0, 15);
            if (rnd <= 2) {
                Collider[] result = Physics.OverlapSphere(handler.ctrl.CharTF.position, 9f);
                for (int i = 0; i < result.Length; i++) {
                    GameObject obj = result[i].gameObject;
                    if (obj.tag == "Player" || obj.tag == "AI") {
                        // Pushing i past the end stops the loop after this pass, so only the first
                        // Player or AI collider within 9 units becomes the target.
                        i = result.Length + 1;
                        handler.ctrl.fightHandler.targetTF = obj.transform;
                        Debug.Log(obj);
                        // Orders the fighting state with task 1 and without force, so the task
                        // manager's normal rules still apply.
                        handler.ctrl.NPC_Order(AI_NPC_States.FightingState, 1, false);
                    }
                }
            }
        }
    }

    public void PushWithTarget(AI_NPC_FreedomScenario type) {
        InnerExit();
        // Plays the push sound half the time. In every case the NPC stops and returns to relevant
        // after 2 seconds.
        int rnd = Random.Range(0, 2);
        if (rnd == 0) {
            handler.ctrl.npc_SoundController.SoundPlayPush();
        }
        walker.ChangeTypeMove(TypeLinearMove.Idle);
        walker.AI.Stop();
        handler.ctrl.StartCoroutine(ExitToRelevantDelay(2f, false));
        RegisterTask(type);
    }
}
