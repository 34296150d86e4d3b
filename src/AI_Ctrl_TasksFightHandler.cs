/*
 * Runs an NPC's fighting state. SetTask checks a scenario number against the controller's
 * fight-task dictionary, restarts the per-frame coroutine and starts the scenario on the task
 * object. That coroutine keeps the squared distance to targetTF current. When the target is null
 * or inactive, it asks the task manager to leave the fighting state for the relevant one.
 * ExitFight with the Null task runs ExitState, which ends the fight controller, idles the walker
 * and resets everything through DefaultModule.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Задачи NPC в состоянии сражения. Хендлер управляет процессом,обрабатывает выходы, устанавливает места задач.
/// </summary>
public class AI_Ctrl_TasksFightHandler
{
    public AI_Ctrl_TasksFight tasks = new AI_Ctrl_TasksFight();
    public AI_Ctrl_AgroPoints points = new AI_Ctrl_AgroPoints();
    public NPC_AI_FightController fightCtrl = new NPC_AI_FightController();

    public Transform targetTF;
    public NPC_HumanAI_Controller ctrl;
    public Coroutine updCor;
    public float targetDist;

    /// <summary>
    /// Read only when UpdTask is started, so SetCheckDistance takes effect at the next
    /// DefaultModule or SetTask restart.
    /// </summary>
    private bool CheckDistance = true;


    public void InitModule(NPC_HumanAI_Controller setController)
    {
        ctrl = setController;
        tasks.InitTaskModule(this);
        points.InitModule(this);
        fightCtrl.InitModule(this);
    }
    public void SetWeaponSpeed(float speed)
    {
        fightCtrl.SetRangeWeapon(speed);
    }
    public void SetCheckDistance(bool value)
    {
        CheckDistance = value;
    }
    public void DefaultModule()
    {
        // Stopping first keeps a single distance coroutine alive. A new one is started only on an
        // active, enabled controller, because Unity does not run coroutines on an inactive object.
        if (updCor != null) { ctrl.StopCoroutine(updCor); }
        if (ctrl.isActiveAndEnabled)
        {
            updCor = ctrl.StartCoroutine(UpdTask(CheckDistance));
        }
        ctrl.currFightTask = AI_NPC_FightScenario.Null;
        ctrl.setFightTask = AI_NPC_FightScenario.Null;
        ctrl.nextFightTask = AI_NPC_FightScenario.Null;
        points.DefaultModule();
        tasks.DefaultModule();
        targetTF = null;
    }
    public void SetTask(int taskName, bool force)
    {
        // nextFightTask is written even for an unknown number, while setFightTask keeps its
        // previous value in that case.
        ctrl.nextFightTask = (AI_NPC_FightScenario)taskName;
        // Проверка на наличие в словаре задач.
        if (!ctrl.dict_FightTasks.ContainsKey(ctrl.nextFightTask))
        {
            return;
        }
        // Устанавливаем задачу и запускаем корутину задачи.
        ctrl.setFightTask = (AI_NPC_FightScenario)taskName;
        if (updCor != null)
        {
            ctrl.StopCoroutine(updCor);
        }
        updCor = ctrl.StartCoroutine(UpdTask(CheckDistance));
        // 4 - Метод вызова корутины. GetRandomTask вызывает другой метод из несколько таких, согласно вероятности.
        switch (ctrl.setFightTask)
        {
            // Only ScenarioFight starts work. Any other number in the dictionary just gets a
            // restarted distance coroutine.
            case AI_NPC_FightScenario.ScenarioFight:
                tasks.Fight(ctrl.setFightTask);
                break;
            case AI_NPC_FightScenario.Null:
                break;

        }

    }
    public void ExitFight(int taskName, AI_NPC_ExitOrderTypo exitType)
    {
        AI_NPC_FightScenario task = (AI_NPC_FightScenario)taskName;
        switch (task)
        {
            case AI_NPC_FightScenario.Null:
                ExitState(exitType);
                break;
            // ScenarioFight has no exit work of its own; only Null performs the full state exit.
            case AI_NPC_FightScenario.ScenarioFight:

                break;
        }
        // For Null, DefaultModule inside ExitState has already cleared currFightTask.
        if (task != AI_NPC_FightScenario.Null)
        {
            ctrl.currFightTask = AI_NPC_FightScenario.Null;
        }
    }
    /// <summary>
    /// Обработка выхода
    /// </summary>
    /// 
    private void ExitState(AI_NPC_ExitOrderTypo exitTypo)
    {   // Используем метод при завершении задачи, согласно Титпу.
       fightCtrl.ExitFight();
       tasks.walker.IgnoreWalking = false; 
       tasks.walker.ChangeTypeMove(TypeLinearMove.Idle);
       tasks.walker.MoveNearLane();
       DefaultModule();
    }

    public IEnumerator UpdTask(bool checkDistance)
    {
        while (true)
        {
            // The first check runs one frame after the coroutine starts.
            yield return null;
            if (checkDistance)
            {
                NPC_GetDistance();
            }  
        }
    }
    private void NPC_GetDistance()
    {
        if (targetTF == null || !targetTF.gameObject.activeSelf)
        {
            ctrl.taskManager.TM_ExitProcess(AI_NPC_States.FightingState, 0, AI_NPC_ExitOrderTypo.ExitToRelevant);
            return; // Точки страха сами выбирают когда закончить обработку. А враждебности - нет.
        }
        // Здесь у меня высчитывается ЭКВИВАЛЕНТНОЕТЬ (!) скаляру ВЕКТОРА
        float x, y, z;
        Vector3 T_pos = targetTF.position;
        x = T_pos.x; y = T_pos.y; z = T_pos.z;
        Vector3 C_pos = ctrl.CharTF.position;
        // Squared distance with no square root. For example, offsets of 3 on x and 4 on z give 25,
        // so any threshold compared with targetDist must be squared too.
        targetDist = (C_pos.x - x) * (C_pos.x - x) + (C_pos.y - y) * (C_pos.y - y) + (C_pos.z - z) * (C_pos.z - z);
    }
}
