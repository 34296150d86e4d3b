/*
 * Three classes run an NPC's fear state. The handler validates a scenario, restarts a coroutine
 * and starts the matching behaviour on AI_Ctrl_TasksFear. Each frame that coroutine measures the
 * squared distance to dangerTF, which defaults to the player. When the NPC moves from the danger
 * zone into the safe zone, it exits toward the relevant state. AI_Ctrl_FearPoints adds fear from
 * events, with one-shot events flagged in the controller's dictionary. Once the level reaches a
 * limit set by the NPC's behaviour, it orders the fear state through NPC_Order.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Задачи NPC в состоянии страха. Хендлер управляет процессом,обрабатывает выходы, устанавливает места задач.
/// </summary>
public class AI_Ctrl_TasksFearHandler
{
    /// <summary>
    /// The state this handler asks the task manager to exit once the danger is left behind.
    /// </summary>
    private AI_NPC_States stateIT = AI_NPC_States.FearState;
    public AI_Ctrl_FearPoints points = new AI_Ctrl_FearPoints();
    public AI_Ctrl_TasksFear tasks = new AI_Ctrl_TasksFear();

    public Transform dangerTF;
    public NPC_HumanAI_Controller ctrl;
    private Coroutine updCor; // Если бежим - ориентир может последствующее время меняться
    private AI_NPC_FearZones npc_AI_DistanceZones;
    private float targetDist;
    /// <summary>
    /// Compared with a squared distance, so the zone boundary is about 52.9 units away.
    /// </summary>
    private const float npc_ai_ZoneDanger = 2800;
    /// <summary>
    /// 0 means danger and 1 means safe; an exit fires only when the new zone differs from this one.
    /// </summary>
    private int npc_ai_currentZone;
    private int npc_ai_newZone;


    public void InitModule(NPC_HumanAI_Controller setController)
    {
        ctrl = setController;
        points.InitModule(this);
        tasks.InitTaskModule(this);
    }
    public void DefaultModule()
    {
        if (updCor != null) { ctrl.StopCoroutine(updCor); }
        updCor = ctrl.StartCoroutine(UpdTask());
        ctrl.currFearTask = AI_NPC_FearScenario.Null;
        ctrl.nextFearTask = AI_NPC_FearScenario.Null;
        npc_AI_DistanceZones = AI_NPC_FearZones.DangerZone;
        dangerTF = null;
        points.DefaultModule();
        tasks.DefaultModule();
    }
    public void SetTask(int taskName, bool force)
    {
        ctrl.nextFearTask = (AI_NPC_FearScenario)taskName;
        // Проверка на наличие в словаре задач.
        if (!ctrl.dict_FearTasks.ContainsKey(ctrl.nextFearTask))
        {
            Debug.Log("Словарь не содержит этого");
            return;
        }
        // Устанавливаем задачу и запускаем корутину задачи.
        ctrl.setFearTask = (AI_NPC_FearScenario)taskName;
        if (updCor != null)
        {
            ctrl.StopCoroutine(updCor);
        }
        updCor = ctrl.StartCoroutine(UpdTask());
        // Reset to danger, so an NPC that is already far away leaves fear on the coroutine's first
        // check.
        npc_ai_currentZone = 0;
        // 4 - Метод вызова корутины. GetRandomTask вызывает другой метод из несколько таких, согласно вероятности.
        switch (ctrl.setFearTask)
        {
            // Each scenario method records its own task through RegisterTask.
            case AI_NPC_FearScenario.ScenarioFearAndLineRun:
                tasks.LineMoveRunaway(ctrl.setFearTask);
                break;
            case AI_NPC_FearScenario.ScenarioFearAndNotLineRun:
                tasks.PanicRun(ctrl.setFearTask);
                break;
            case AI_NPC_FearScenario.ScenarioFearStopAndScream:
                tasks.StopAndScream(ctrl.setFearTask);
                break;
            case AI_NPC_FearScenario.ScenarioRandomFear:
                tasks.GetRandomFear();
                break;
            case AI_NPC_FearScenario.Null:
                break;

        }

    }
    /// <summary>
    /// Null performs the full state exit; other values undo only their scenario-specific parts.
    /// currFearTask is cleared in every case.
    /// </summary>
    public void ExitFear(int taskName, AI_NPC_ExitOrderTypo exitType)
    {
        switch ((AI_NPC_FearScenario)taskName)
        {
            case AI_NPC_FearScenario.Null:
                ExitState(exitType);
                break;
            case AI_NPC_FearScenario.ScenarioFearAndLineRun:
                tasks.LineMoveRunaway_EXIT(); 
                break; 
            case AI_NPC_FearScenario.ScenarioFearAndNotLineRun:
                break;
            case AI_NPC_FearScenario.ScenarioFearStopAndScream:
                break;
            case AI_NPC_FearScenario.ScenarioRandomFear:
                break;
        }
        ctrl.currFearTask = AI_NPC_FearScenario.Null;
    }
    /// <summary>
    /// Обработка выхода
    /// </summary>
    /// 
    private void ExitState(AI_NPC_ExitOrderTypo exitType)
    {   // Используем метод при завершении задачи, согласно Титпу.
        // Restores free 2D movement and blends to MoveStates[0, 1] over 0.5 s before resetting the
        // module.
        ctrl.character.MoveControl.Input.SetTypeMove(CharacterMoveType.Free2D);
        ctrl.character.Anim.CrossFadeInFixedTime(CharAnimHashes.MoveStates[0, 1], 0.5f, 0);
        DefaultModule();
    }

    /// <summary>
    /// Корутины вывода информации врага
    /// </summary>
    /// 
    IEnumerator UpdTask()
    {
        while (true)
        {
            yield return null;
            NPC_GetDistance();
        }
    }
    private void NPC_GetDistance()
    {
        if (dangerTF == null)
        {
            // With no danger source set, the player's current object is the danger.
            dangerTF = Player.CurrentObjectPlayerControl;
        }
        // Здесь у меня высчитывается ЭКВИВАЛЕНТНОЕТЬ (!) скаляру ВЕКТОРА
        float x, y, z;
        Vector3 T_pos = dangerTF.position;
        x = T_pos.x; y = T_pos.y; z = T_pos.z;
        Vector3 C_pos = ctrl.CharTF.position;
        targetDist = (C_pos.x - x) * (C_pos.x - x) + (C_pos.y - y) * (C_pos.y - y) + (C_pos.z - z) * (C_pos.z - z);

        // The two tests are complementary, so exactly one zone is chosen each frame.
        if (targetDist < npc_ai_ZoneDanger)
        {
            npc_AI_DistanceZones = AI_NPC_FearZones.DangerZone;
            npc_ai_newZone = 0;
        }
        if (targetDist >= npc_ai_ZoneDanger)
        {
            npc_AI_DistanceZones = AI_NPC_FearZones.SafeZone;
            npc_ai_newZone = 1;
        }

        // Acts only on a change of zone, not on every frame spent in the safe zone.
        if (npc_ai_newZone != npc_ai_currentZone)
        {
            npc_ai_currentZone = npc_ai_newZone;

            if (npc_AI_DistanceZones == AI_NPC_FearZones.SafeZone)
            {
                // Through the task manager, this runs ExitFear with task 0, which reaches
                // ExitState and DefaultModule, then picks the relevant state and task.
                ctrl.taskManager.TM_ExitProcess(stateIT, 0, AI_NPC_ExitOrderTypo.ExitToRelevant);
            }
        }
    }
}
/// <summary>
/// Подсчитывает поинты страха. Может их почистить. Выработать максимальное значения.
/// </summary>

public class AI_Ctrl_FearPoints
{
    private AI_Ctrl_TasksFearHandler handler;
    public int fearCurrentLevel;
    /// <summary>
    /// The amount added for Fear_Something, set from outside.
    /// </summary>
    public int fearSomething = 0; 
    private int fearMaxLVL;
    /// <summary>
    /// Fear limits by behaviour: aggressive NPCs need 100, neutral 50 and cowardly 25.
    /// </summary>
    private const int fearMaxLevelAgressive = 100;
    private const int fearMaxLevelNeutral = 50;
    private const int fearMaxLevelCowardly = 25;
    private const int fearLowHP = 51;
    private const int fearMassivePanic = 50;
    private const int fearStealVehicle = 26;
    private const int fearOnTarget = 26;

    /// <summary>
    /// Halved per hit: takeDamage 20 adds 10 plus 0 to 2.
    /// </summary>
    public int takeDamage = 0;

    public void InitModule(AI_Ctrl_TasksFearHandler set)
    {
        handler = set;
    }
    public void DefaultModule()
    {   // NPC обычно не имеет текущего значения страха. Он его получает в процессе жизни.
        fearCurrentLevel = 0;
        // A behaviour not listed here leaves fearMaxLVL unchanged.
        switch (handler.ctrl.npc_main.npc_AI_Behavior)
        {   // Согласно настройкам агрессии NPC выбирает разными пороги страха.
            case NPC_AI_MBehavior.Aggresive:
                fearMaxLVL = fearMaxLevelAgressive;
                break;
            case NPC_AI_MBehavior.Neutral:
                fearMaxLVL = fearMaxLevelNeutral;
                break;
            case NPC_AI_MBehavior.Cowardly:
                fearMaxLVL = fearMaxLevelCowardly;
                break;
        }
        // Only keys already in the dictionary are cleared; none are added.
        foreach (AI_NPC_FearPoints fear in System.Enum.GetValues(typeof(AI_NPC_FearPoints)))
        {   // Очищает точки страха, испытанные предыдущим состоянием. 
            if (handler.ctrl.dict_FearPoints.ContainsKey(fear))
            {
                handler.ctrl.dict_FearPoints[fear] = false;
            }
        }
    }
    /// <summary>
    /// Пополняем точки страха
    /// </summary>
    /// <param name="fear"></param>
    public void PlusFearPoint(AI_NPC_FearPoints fear, AI_NPC_FearPoints start)
    {
        // Fear_Never as start turns off accumulation entirely.
        if (start == AI_NPC_FearPoints.Fear_Never) { return; }

        if (handler == null || !handler.ctrl.dict_FearPoints.ContainsKey(fear))
        {
            return;
        }
        // Flagged points count once until DefaultModule clears them. TakeDamage, ShootsRandomPlus
        // and Something are never flagged, so they stack.
        if (handler.ctrl.dict_FearPoints[fear])
        {
            return;
        }

        switch (fear)
        {
            case AI_NPC_FearPoints.Fear_TakeDamage:
                // Integer Random.Range excludes the maximum, so this adds 0 to 2.
                fearCurrentLevel += (takeDamage / 2) + Random.Range(0, 3);
                break;
            case AI_NPC_FearPoints.Fear_LowHP:
                fearCurrentLevel += fearLowHP;
                handler.ctrl.dict_FearPoints[fear] = true;
                break;
            case AI_NPC_FearPoints.Fear_MassivePanic:
                // Adds 50 to 149, enough on its own to pass the neutral and cowardly limits.
                fearCurrentLevel += (fearMassivePanic + Random.Range(0, fearMaxLevelAgressive));
                handler.ctrl.dict_FearPoints[fear] = true;
                break;
            case AI_NPC_FearPoints.Fear_OnTarget:
                fearCurrentLevel += fearOnTarget;
                handler.ctrl.dict_FearPoints[fear] = true;
                break;
            case AI_NPC_FearPoints.Fear_StealVehicle:
                // Adds 26 to 55.
                fearCurrentLevel += fearStealVehicle + Random.Range(0, 30);
                handler.ctrl.dict_FearPoints[fear] = true;
                break;
            case AI_NPC_FearPoints.Fear_ShootsRandomPlus:
                fearCurrentLevel += Random.Range(0, 3);
                break;
            case AI_NPC_FearPoints.Fear_Something:
                fearCurrentLevel += fearSomething;
                break;
        }
        // The level is not reset here, so every further point above the limit orders fear again.
        if (fearCurrentLevel >= fearMaxLVL)
        {
            // An NPC already standing and screaming is left alone, so its delayed switch to a line
            // run is not restarted.
            if (handler.ctrl.currState == AI_NPC_States.FearState
                && handler.ctrl.currTask == (int)AI_NPC_FearScenario.ScenarioFearStopAndScream)
                return;

            // Mass panic and being targeted lead to a panic run; every other point leads to
            // stop-and-scream.
            if (fear == AI_NPC_FearPoints.Fear_MassivePanic || fear == AI_NPC_FearPoints.Fear_OnTarget)
            {
                handler.ctrl.NPC_Order(AI_NPC_States.FearState, (int)AI_NPC_FearScenario.ScenarioFearAndNotLineRun, false);
            }
            else
            {
                handler.ctrl.NPC_Order(AI_NPC_States.FearState, (int)AI_NPC_FearScenario.ScenarioFearStopAndScream, false);
            }
        }
    } // PlusFearPoint
}
/// <summary>
/// //  Основные задачи страха. В хендлере запускаются и выбираются из сценария случайности.
/// </summary>
public class AI_Ctrl_TasksFear
{
    private AI_Ctrl_TasksFearHandler handler;
    private WalkerController walker;
    private Coroutine inverseCor;

    public void InitTaskModule(AI_Ctrl_TasksFearHandler set)
    {
        handler = set;
        // The walker is the controller's lines object, shared with other handlers.
        walker = handler.ctrl.lines;
    }

    private void ChangeTypeMove(TypeLinearMove type)
    {
        walker.ChangeTypeMove(type);
    }
    public void DefaultModule()
    {
        ChangeTypeMove(TypeLinearMove.Idle);
        walker.AI.Stop();
        // Stops every coroutine running on the controller, not only those started by this class.
        handler.ctrl.StopAllCoroutines();
    }

    public void RegisterTask(AI_NPC_FearScenario typo)
    {
        handler.ctrl.currFearTask = typo;
        // Also stored as the generic currTask, which TM_ResumeTask and PlusFearPoint read.
        handler.ctrl.currTask = (int)typo;
    }
    /// <summary>
    /// -----------------ВНУТРЕННИЕ МЕТОДЫ--------------
    /// </summary>
    /// 
    private void InnerExit()
    {
        handler.ctrl.character.Anim.CrossFadeInFixedTime(CharAnimHashes.MoveStates[0, 1], 0.5f, 0);
    }

    IEnumerator UPDFearInverse()
    {
        while (true)
        {
            yield return new WaitForSeconds(1);
            CheckTargetAngle();
        }
    }

    IEnumerator ExitToOtherDelay(AI_NPC_FearScenario typo, float timeDelay)
    {
        yield return new WaitForSeconds(timeDelay);
        InnerExit();
        // Re-enters fear with the given scenario through the task manager, using the controller's
        // relevantForce.
        handler.ctrl.taskManager.TM_TaskSet(AI_NPC_States.FearState, (int)typo, handler.ctrl.relevantForce);
    }

    public void CheckTargetAngle()
    {
        Vector3 D_pos = handler.dangerTF.position;
        Vector3 C_pos = handler.ctrl.CharTF.position;

        Vector3 Target = handler.dangerTF.position - handler.ctrl.CharTF.position;
        float Angle = Vector3.Angle(Target, handler.ctrl.CharTF.forward);
        // An angle under 70 degrees means the NPC faces roughly toward the danger, so its
        // direction along the line is reversed. Danger straight ahead (0°) flips the direction;
        // danger behind (180°) keeps it.
        if (Angle < 70)
        {
            walker.Info.inverseDirection = !walker.Info.inverseDirection;
            walker.GoNext();
        }
    }
    /// <summary>
    /// -----------------ВПЕРЕДИ ЗАДАЧИ СТРАХА---------
    /// </summary>

    public void LineMoveRunaway(AI_NPC_FearScenario type)
    {
        if (handler.dangerTF == null)
        {
            handler.dangerTF = Player.CurrentObjectPlayerControl;
        }
        InnerExit();
        handler.ctrl.npc_SoundController.SoundFearScream();
        CheckTargetAngle();
        ChangeTypeMove(TypeLinearMove.Run);
        walker.AI.Move();
        // Kept so LineMoveRunaway_EXIT can stop this exact coroutine.
        inverseCor = handler.ctrl.StartCoroutine(UPDFearInverse());
        RegisterTask(type);
    }
    public void LineMoveRunaway_EXIT()
    {
        if (inverseCor != null) { handler.ctrl.StopCoroutine(inverseCor); inverseCor = null; }
        walker.AI.Stop();
    }

    /// <summary>
    /// ПАНИЧЕСКИЙ БЕГ
    /// </summary>
    /// <param name="type"></param>
    public void PanicRun(AI_NPC_FearScenario type)
    {
        InnerExit();
        handler.ctrl.npc_SoundController.SoundFearScream();
        ChangeTypeMove(TypeLinearMove.Run);
        walker.AI.Move();
        handler.ctrl.StopCoroutine(UPDFearPanicRun());
        handler.ctrl.StartCoroutine(UPDFearPanicRun());
        RegisterTask(type);
    }

    IEnumerator UPDFearPanicRun()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.2f);
            // Aims 480 times the away-vector beyond the NPC: danger 2 units behind gives a point
            // 960 units further ahead. The target is refreshed every 0.2 s.
            Vector3 runTo = handler.ctrl.CharTF.position + (handler.ctrl.CharTF.position - handler.dangerTF.position) * 480;
            // SetDestination is called only while the agent is on the NavMesh.
            if (walker.AI.Agent.isOnNavMesh)
            {
                walker.AI.Agent.SetDestination(runTo);
            }
        }
    }
    /// <summary>
    /// СТОЙ И КРИЧИ 
    /// </summary>
    /// <param name="type"></param>
    public void StopAndScream(AI_NPC_FearScenario type)
    {
        ChangeTypeMove(TypeLinearMove.Idle);
        walker.AI.Stop();
        handler.ctrl.npc_SoundController.SoundFearDontShoot();
        // The integer range picks FearStates index 0 or 1, blended over 1 s.
        handler.ctrl.character.Anim.CrossFadeInFixedTime(CharAnimHashes.FearStates[Random.Range(0, 2)], 1f, 0);
        // After 2.8 to 4.2 s the NPC switches to a line runaway.
        handler.ctrl.StartCoroutine(ExitToOtherDelay(AI_NPC_FearScenario.ScenarioFearAndLineRun, Random.Range(2.8f, 4.2f)));
        RegisterTask(type);
    }
    /// <summary>
    /// СЦЕНАРИЙ СЛУЧАЙНОСТИ
    /// </summary>
    public void GetRandomFear()
    {
        // Values 0 to 3 give stop-and-scream (40%), 4 to 7 a line run (40%) and 8 to 9 a panic run
        // (20%).
        int Rnd = Random.Range(0, 10);
        if (Rnd < 4)
        {
            // The concrete scenario is passed, so RegisterTask records the chosen one rather than
            // ScenarioRandomFear.
            StopAndScream(AI_NPC_FearScenario.ScenarioFearStopAndScream);
        }
        if (Rnd >= 4 && Rnd < 8)
        {
            LineMoveRunaway(AI_NPC_FearScenario.ScenarioFearAndLineRun);
        }
        if (Rnd >= 8)
        {
            PanicRun(AI_NPC_FearScenario.ScenarioFearAndNotLineRun);
        }
    }
}
