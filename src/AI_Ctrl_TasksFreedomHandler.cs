/*
 * Runs the freedom state for an NPC. The UpdTask coroutine measures the squared distance to
 * freedomTargetTF every frame, falling back to the player when the target is missing. When the
 * zone flips between 0 (far) and 1 (near), it tells the tasks object through FreedomZoneChanged.
 * SetTask checks the scenario against dict_FreedomTasks, restarts the distance coroutine and sends
 * the call to the matching task action. The handler and its tasks object share freedomTargetTF and
 * the controller.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AI_Ctrl_TasksFreedomHandler
{

    public Transform freedomTargetTF;
    public NPC_HumanAI_Controller ctrl;
    public AI_Ctrl_TasksFreedom tasks = new AI_Ctrl_TasksFreedom();

    private Coroutine updCor;
    /// <summary>
    /// Squared distance with no square root, so the limit of 17 stands for about 4.12 units.
    /// </summary>
    private float targetDist;

    /// <summary>
    /// Starts at 0, so an NPC that begins far away sends no zone notice until it first comes near.
    /// </summary>
    private int npc_ai_currentZone;
    private int npc_ai_newZone;
    const float npc_ai_zone_PersonalSpace = 17f;

    public void InitModule(NPC_HumanAI_Controller setController)
    {
        ctrl = setController;
        tasks.InitTaskModule(this);
    }

    public void DefaultModule()
    {
        if (updCor != null) {
            ctrl.StopCoroutine(updCor);
        }

         // Any old distance loop is stopped before a new one starts, so only one loop runs at a
         // time.
         updCor = ctrl.StartCoroutine(UpdTask());
        ctrl.currFreedomTask = AI_NPC_FreedomScenario.Null;
        ctrl.nextFreedomTask = AI_NPC_FreedomScenario.Null;
        freedomTargetTF = null;
        tasks.DefaultModule();
    }

    /// <summary>
    /// force has no effect here. nextFreedomTask is assigned before validation, so it holds the
    /// requested value even when the request is rejected.
    /// </summary>
    public void SetTask(int taskName, bool force) {
        ctrl.nextFreedomTask = (AI_NPC_FreedomScenario)taskName;
        if (!ctrl.dict_FreedomTasks.ContainsKey(ctrl.nextFreedomTask))
        {
            Debug.Log("Словарь не содержит этого");
            return;
        }
        else
        {
            ctrl.setFreedomTask = (AI_NPC_FreedomScenario)taskName;
            if(updCor != null) {
                ctrl.StopCoroutine(updCor);
            }
            // Unity refuses to start a coroutine on an inactive GameObject, so an inactive NPC
            // keeps the task but has no distance loop.
            if (ctrl.gameObject.activeSelf) {
                updCor = ctrl.StartCoroutine(UpdTask());
            }
            switch (ctrl.setFreedomTask)
            {
                case AI_NPC_FreedomScenario.ScenarioWalkOnCity:
                    tasks.LineWalking(ctrl.setFreedomTask);
                    break;
                case AI_NPC_FreedomScenario.ScenarioLookAtTF:
                    tasks.LookAtIt(ctrl.setFreedomTask);
                    break;
                case AI_NPC_FreedomScenario.ScenarioStopAndAfterSay:
                    tasks.StopAndAfterSay(ctrl.setFreedomTask);
                    break;
                case AI_NPC_FreedomScenario.ScenarioPushWithTarget:
                    tasks.PushWithTarget(ctrl.setFreedomTask);
                    break;
                case AI_NPC_FreedomScenario.ScenarioSaySomething:
                    tasks.SaySomething();
                    break;

                case AI_NPC_FreedomScenario.ScenarioDefaulTask:
                    tasks.DefaultTask(ctrl.setFreedomTask);
                    break;

                case AI_NPC_FreedomScenario.ScenarioIdle:
                    tasks.Idle(ctrl.setFreedomTask);
                    break;

                case AI_NPC_FreedomScenario.Null:
                    break;
                default:
                    break;
            }
        }
    }

    /// <summary>
    /// Only Null resets the whole module through ExitState. Every other scenario only clears the
    /// current task, and its running coroutines and walker state are left as they are.
    /// </summary>
    public void ExitFreedom(int taskName, AI_NPC_ExitOrderTypo exitType) {

        switch ((AI_NPC_FreedomScenario)taskName)
        {
            case AI_NPC_FreedomScenario.Null:
                ExitState(exitType);
                break;
            case AI_NPC_FreedomScenario.ScenarioWalkOnCity:
                break;

            case AI_NPC_FreedomScenario.ScenarioPushWithTarget:
           
                break;

            case AI_NPC_FreedomScenario.ScenarioLookAtTF:
                
                break;

            default:
                break;
        }
        ctrl.currFreedomTask = AI_NPC_FreedomScenario.Null;
    }


    private void ExitState(AI_NPC_ExitOrderTypo exitType) {
        // Look IK is switched off first, and then the module is reset.
        ctrl.npc_AI_IKSettings = AI_NPC_IK_Settings.Nothing;
        DefaultModule();
    }

    IEnumerator UpdTask() {
        while (true) {
            yield return null;
            NPC_GetDistance();
        }
    }

    private void NPC_GetDistance()
    {
       if(freedomTargetTF == null) {
            freedomTargetTF = Player.CurrentObjectPlayerControl;
        }
        float x, y, z;
        x = freedomTargetTF.position.x;
        y = freedomTargetTF.position.y;
        z = freedomTargetTF.position.z;
        // Example: an offset of (3, 0, 3) gives 18, which is far (zone 0), and an offset of (2, 0,
        // 3) gives 13, which is near (zone 1).
        targetDist = (ctrl.CharTF.position.x - x) * (ctrl.CharTF.position.x - x) +
                    (ctrl.CharTF.position.y - y) * (ctrl.CharTF.position.y - y) +
                    (ctrl.CharTF.position.z - z) * (ctrl.CharTF.position.z - z);

        if(targetDist >= npc_ai_zone_PersonalSpace) {
            npc_ai_newZone = 0;
        }

        if(targetDist < npc_ai_zone_PersonalSpace) {
            npc_ai_newZone = 1;
        }

        // The tasks object hears only about changes. The int is cast directly to
        // AI_NPC_FreedomZones.
        if (npc_ai_newZone != npc_ai_currentZone) {
            npc_ai_currentZone = npc_ai_newZone;
            AI_NPC_FreedomZones z2 = (AI_NPC_FreedomZones)npc_ai_newZone;
            tasks.FreedomZoneChanged(z2);
        }
    }

}
