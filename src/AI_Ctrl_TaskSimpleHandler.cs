/*
 * Runs the one-shot simple tasks. SetTask turns an int into AI_NPC_SimpleTasks, marks it active in
 * ctrl.dict_SimpleTasks, makes it the current task and calls the matching action on
 * AI_Ctrl_TasksSimple. ExitTask clears that flag and sets the current task back to NullTask.
 * InitModule has to come first, because it stores the controller that the tasks object reads its
 * walker from.
 */
using UnityEngine;

public class AI_Ctrl_TaskSimpleHandler{

    public Transform lookTF;
    public Transform moveTF;

    public NPC_HumanAI_Controller ctrl;
    public AI_Ctrl_TasksSimple tasks = new AI_Ctrl_TasksSimple();


    public void InitModule(NPC_HumanAI_Controller setController)
    {
        ctrl = setController;
        tasks.InitTaskModule(this);
    }

    /// <summary>
    /// Sets both task slots to NullTask, drops the look and move targets, and sets every flag that
    /// exists in the dictionary to false.
    /// </summary>
    public void DefaultModule()
    {
        ctrl.currSimpleTask = AI_NPC_SimpleTasks.NullTask;
        ctrl.nextSimpleTask = AI_NPC_SimpleTasks.NullTask; 
        lookTF = null;
        moveTF = null;
        foreach (AI_NPC_SimpleTasks value in System.Enum.GetValues(typeof(AI_NPC_SimpleTasks)))
        {
            if (ctrl.dict_SimpleTasks.ContainsKey(value))
            {
                ctrl.dict_SimpleTasks[value] = false;
            }
        }
    }

    /// <summary>
    /// force has no effect here. The int is cast without a range check, so a value that is not in
    /// the dictionary is logged and rejected.
    /// </summary>
    public void SetTask(int taskName, bool force)
    {
        // nextSimpleTask is assigned before validation, so it holds the requested value even when
        // the request is rejected.
        ctrl.nextSimpleTask = (AI_NPC_SimpleTasks)taskName;
        if (!ctrl.dict_SimpleTasks.ContainsKey(ctrl.nextSimpleTask))
        {
            Debug.Log("Словарь не содержит этого");
            return;
        }
        else
        {
            // The task is marked active and made current before its action runs. TaskExitCar and
            // NullTask are recorded this way but call no action.
            ctrl.dict_SimpleTasks[(AI_NPC_SimpleTasks)taskName] = true;
            ctrl.currSimpleTask = (AI_NPC_SimpleTasks)taskName;
            switch (ctrl.nextSimpleTask)
            {
                case AI_NPC_SimpleTasks.TaskDeath:
                    tasks.Death();
                    break;
                case AI_NPC_SimpleTasks.TaskLostLine:
                    tasks.LostTheLine();
                    break;
                case AI_NPC_SimpleTasks.TaskInverseLine:
                    tasks.InverseLine();
                    break;

                case AI_NPC_SimpleTasks.TaskExitCar:

                    break;
                case AI_NPC_SimpleTasks.TaskCarPushMe:
                    tasks.CarPushNPC();
                    break;

                case AI_NPC_SimpleTasks.NullTask:
                    break;
                default:
                    break;
            }
        }
    }


    /// <summary>
    /// Only NullTask resets the whole module. For any other task only that task's flag and the
    /// current slot are cleared, and no task action is undone.
    /// </summary>
    public void ExitTask(int taskName, AI_NPC_ExitOrderTypo exitTypo)
    {
        switch ((AI_NPC_SimpleTasks)taskName)
        {
            case AI_NPC_SimpleTasks.NullTask:
                ExitState(exitTypo);
                break;
            default:
                break;
        }
        // For NullTask this repeats what the reset just did, so the final state is the same in
        // both cases.
        ctrl.dict_SimpleTasks[(AI_NPC_SimpleTasks)taskName] = false;
        ctrl.currSimpleTask = AI_NPC_SimpleTasks.NullTask;
    }

    void ExitState(AI_NPC_ExitOrderTypo exitTypo)
    {
      
        DefaultModule();
    }

}
