using System.Collections;
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// Определяет в какую задачу должен зайти НПС. После инициализации состояния начинаются корутины задач.
/// </summary>
public class AI_Ctrl_TaskManager
{
    private NPC_HumanAI_Controller ctrl;
    private AI_NPC_States resumeState; // В некоторых случаях NPC должен продолжить свое состояние
    private int resumeTask;
    private bool itAllStatesTask;

    public void InitModule(NPC_HumanAI_Controller setController)
    {
        ctrl = setController;
    }
    /// <summary>
    /// Дефолтные координаты. Обновляемые координаты значения хранятся в ТаскХЭНДЛЕРАХ
    /// </summary>
    public void DefaultModule()
    {
        ctrl.irresistibleForce = false;
        ctrl.irresistibleForceActive = false;
        ctrl.currState = AI_NPC_States.NullState;
        ctrl.nextState = AI_NPC_States.NullState;
    }
    /// <summary>
    /// Определяет состояние и задачу.
    /// NPC не может войти в более низкий "приоритет" по сравнению с текущим приоритетом. 
    /// Или войти в одно состояние = собой несколько раз.
    /// </summary>
    /// 
    public void TM_TaskSet(AI_NPC_States type, int taskName, bool force)
    {
        if (ctrl == null)
        {
            return;
        }

        // An NPC in a vehicle accepts no new state or task.
        if (ctrl.character.GetCarControl.CharInVehicle)
            return;

        // Assigned before the checks below, so a rejected order still leaves this flag changed.
        ctrl.irresistibleForce = force;
        bool success = true;
        itAllStatesTask = false;
        // CurrentState keeps the present state and sends the task to simpleTaskHandler.
        if (type == AI_NPC_States.CurrentState) { itAllStatesTask = true; };
        // Without force, a dead NPC or one under an active irresistible force ignores the order.
        if (!force && !ctrl.character.LifeControl.Lived) { return;}
        if (!force && ctrl.irresistibleForceActive) { return; }

        if (type != AI_NPC_States.CurrentState)
        {
          success = TryEnterToState(type, force);
        }
        
        if (success)
        {
            EnterToTask(ctrl.currState, taskName, force, itAllStatesTask);
        }
    }
    /// <summary>
    /// Координирует NPC на вход в определенное состояние
    /// </summary>
    /// <param name="type"></param>
    /// <param name="force"></param>
    /// <returns></returns>
    private bool TryEnterToState(AI_NPC_States type, bool force)
    {
        if (!ctrl.dict_States.ContainsKey(type))
        {
            return false;
        }
        // NPC Не может войти в более низкий "приоритет" по сравнению с текущим приоритетом
        //  Если состояние из которого выходим является более приоритетным, чем то состояние в которое хотим зайти, мы не заходим в него
        if (type > ctrl.currState && !force)
        {
            return false;
        }

        // Если все тесты пройдены, NPC может зайти в состояние
        // Происходит обработка выхода из прошлого состояния
        ctrl.taskManager.TM_ExitProcess(ctrl.currState, 0, AI_NPC_ExitOrderTypo.SwitchState);
        // Запоминаем текуший тип состояния
        ctrl.currState = type;

        return true;
    }
    /// <summary>
    /// Где закончил NPC. Я включаю корутины состояний. 
    /// state = Определяет какое состояние по заходу запустить
    /// task = Определяет какую задачу будет выполнять state при запуске
    /// </summary>
    /// 
    private void EnterToTask(AI_NPC_States type, int task, bool force, bool forAllTasks)
    {
        // Tasks for CurrentState go to the shared handler, whatever the state is.
        if (forAllTasks)
        {
            ctrl.simpleTaskHandler.SetTask(task, force); 
        }
        else
        {   // При выборе состояния должна быть такая же задача
            switch (type)
            {
                case AI_NPC_States.FearState:
                    ctrl.fearHandler.SetTask(task, force);
                    break;
                case AI_NPC_States.FightingState:
                    ctrl.fightHandler.SetTask(task, force);
                    break;
                case AI_NPC_States.FreedomState:
                    ctrl.freedomHandler.SetTask(task, force);
                    break;
            }
        }
    }
    /// <summary>
    /// Обработка выхода из состояний. Решает какой процесс выхода из состояния отработать. 
    /// При смене состояний от некоторых специфичных это может играть.
    /// </summary>
    /// 
    public void TM_ExitProcess(AI_NPC_States state, int task, AI_NPC_ExitOrderTypo exitTypo)
    {
        switch (state)
        {
            case AI_NPC_States.CurrentState:
                ctrl.simpleTaskHandler.ExitTask(task, exitTypo);
                break;
            case AI_NPC_States.FearState:
                ctrl.fearHandler.ExitFear(task, exitTypo);
                break;
            case AI_NPC_States.FightingState:
                ctrl.fightHandler.ExitFight(task, exitTypo);
                break;
            case AI_NPC_States.FreedomState:
                ctrl.freedomHandler.ExitFreedom(task, exitTypo);
                break;
        }
        // После конца обработки очищает переменные состояния и задачу.
        ExitDone(exitTypo);
    }
    /// <summary>
    /// Если ПОравил законченны, обнуляем переменные.
    /// </summary>
    /// 
    private void ExitDone(AI_NPC_ExitOrderTypo exitType)
    {
        // ExitToRelevant clears the state and at once re-issues the stored relevant order.
        // OnlyExit only clears. SwitchState leaves currState for the caller to set.
        if (exitType == AI_NPC_ExitOrderTypo.ExitToRelevant)
        {
            ctrl.currState = AI_NPC_States.NullState;
            TM_Relevant(false);
        }
        else
        if (exitType == AI_NPC_ExitOrderTypo.OnlyExit)
        {
            ctrl.currState = AI_NPC_States.NullState;
        }
    }
    /// <summary>
    /// Если обработка вышла, спросить у состояния куда можно пойти()
    /// </summary>
    /// 
    public void TM_Relevant(bool needFindLine)
    {
        if (needFindLine)
        {
            ctrl.simpleTaskHandler.tasks.LostTheLine();
        }
        // Clearing the current state first lets the relevant order enter without being refused on
        // priority, unless that order is itself forced.
        TM_ExitProcess(ctrl.currState, 0, AI_NPC_ExitOrderTypo.OnlyExit);
        TM_TaskSet(ctrl.relevantState, ctrl.relevantTaskName, ctrl.relevantForce);
    }

    IEnumerator CheckSuccesRelevant()
    {
        while (ctrl.irresistibleForceActive)
        {
            yield return null;
        }
        Debug.Log("Exit to Relevant Repeat");
    }

    public void TM_ResumeTask()
    {
        // Re-issues the current state and task without force.
        TM_TaskSet(ctrl.currState, ctrl.currTask, false);
    }

}
