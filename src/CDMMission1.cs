using UnityEngine;

/// <summary>
/// Mission that moves the player to a randomly chosen creeper position and runs three waves. The
/// mission counts as passed once the last wave is cleared.
/// </summary>
public class CDMMission1 : PrilaVan.IMission
{
    [SerializeField]
    private Transform m_CarPositionTask;
    /// <summary>
    /// Хранит ссылку на спавнер, который создает крипов
    /// </summary>
    [SerializeField]
    private DailyMissionSpawnController m_SpawnController;
    /// <summary>
    /// Хранит указатель на родителя барьеров
    /// </summary>
    [SerializeField]
    private Transform m_ParentBarrels;
    /// <summary>
    /// Хранит указатель на префаб миссии. 
    /// Он будет положен в скрытый Canvas, который лежит в миссии
    /// </summary>
    [SerializeField]
    private GameObject m_UIPrefab;
    MissionUI.CreepersDailyUI m_UI;
    /// <summary>
    /// Wave numbers start at 1 and index m_SpawnCreepersCountInWave directly, so entry 0 is never
    /// read. Waves 1..3 need 4, 7 and 14 creepers.
    /// </summary>
    int m_Wave = 1;
    /// <summary>
    /// Хранит кол-во волн
    /// </summary>
    int m_WaveCount = 3;
    /// <summary>
    /// Исходы кол-ва крипов в каждой волне
    /// </summary>
    int[] m_SpawnCreepersCountInWave = 
    {
        0,4,7,14
    };
    int _wave;
    /// <summary>
    /// Точка машины
    /// </summary>
    Vector3 m_CarPoint;
    /// <summary>
    /// Точка входа в телепорт
    /// </summary>
    Vector3 m_TPInPoint;
    /// <summary>
    /// Точка выхода из телепорта
    /// </summary>
    Vector3 m_TPOutPoint;
    /// <summary>
    /// Точки начала спавна
    /// </summary>
    Vector3[] m_SpawnPoints;

    /// <summary>
    /// Хранит состояние, для завершения миссии
    /// </summary>
    bool m_AliveCondition;

    /// <summary>
    /// Отслеживает кол-во порожденных крипов в текущей волне
    /// </summary>
    int m_CreeperCurrentCount;
    /// <summary>
    /// Хранит хэш-код крипера
    /// </summary>
    int m_CreeperHash;
    /// <summary>
    /// Хранит первую часть сообщения о начале новой волны
    /// </summary>
    string m_WaveMessagePart1;
    /// <summary>
    /// Хранит вторую часть сообщения о начале новой волны
    /// </summary>
    string m_WaveMessagePart2;
    /// <summary>
    /// Инициализирует ui
    /// </summary>
    void Awake()
    {
        // Runs in Awake so m_UI exists before Init uses it in Start.
        m_UI = DailyUIHelper.Set(m_UIPrefab).GetComponent<MissionUI.CreepersDailyUI>();
    }

    void WaveEvent()
    {
        _wave++;
        SetSimpleEvent("Пройдена " + _wave + " волна");
    }

    /// <summary>
    /// Стартует миссия и стягивает паузу уровня
    /// </summary>
    void Start()
    {
        // Init runs first so positions, messages and spawning are set before the level pause is
        // cleared and the mission starts.
        Init();
        MonoSingleton<CutsceneControl>.I.PrepareToGameScene();
        StartMission();
    }

    /// <summary>
    /// Инициализация миссии
    /// </summary>
    void Init()
    {
        // Подписка на событие в абстракторе
        OnCompleteMission += CompleteMission;
        // Задача - получить хэшкод
        m_CreeperHash = "Creeper".GetHashCode();
        m_UI.SetWavesAndActiveBar(m_WaveCount, false);
        // Позиция для задания
        int points = MonoSingleton<DailyMission.DailyMissionPositions>.I.GetCountPositions(DailyMission.MissionType.Bomber);
        // Случайно выбранная позиция - индекс
        points = MasterScript.rand.Next(0, points);
        DailyMission.CreeperPositionsAtPacket _pos = MonoSingleton<DailyMission.DailyMissionPositions>.I.GetPosition<DailyMission.CreeperPositionsAtPacket>(DailyMission.MissionType.Bomber, points);

        // Точки телепортов
        m_CarPoint = _pos.GetCarPoint();
        m_TPInPoint = _pos.GetInTeleportPoint();
        m_TPOutPoint = _pos.GetOutTeleportPoint();
        // Точки спавна крипов
        m_SpawnPoints = _pos.GetSpawns();
        // Сообшение о начале волны
        m_WaveMessagePart1 = StaticData.RUL ? "НОВАЯ ВОЛНА.\n" : "NEW WAVE.\n";
        m_WaveMessagePart2 = StaticData.RUL ? " БОМБЁРОВ" : " BOMBERS";
        // Телепорт машины
        m_CarPositionTask.position = m_CarPoint;
        // Активация барьера
        if (m_ParentBarrels != null &&
            m_ParentBarrels.childCount > points)
        {
            Transform _barrel = m_ParentBarrels.GetChild(points);
            if (_barrel != null)
                _barrel.gameObject.SetActive(true);
        }

        // Обход задания
        CarPosTask_OnEnd();
    }

    /// <summary>
    /// Сообщение о том, что игрок помер
    /// </summary>
    void PlayerDead()
    {
    }

    public void CarPosTask_OnEnd()
    {
        // The player is taken out of any vehicle before being placed at the teleport entry.
        if (MonoSingleton<PlayerController>.I.VehicleControl.GetVehicle() != null)
        {
            MonoSingleton<PlayerController>.I.VehicleControl.ForceGetOutOfVehicle(false);
        }
        Player.Info.TF.position = m_TPInPoint;
        // Subscribing before StartSpawn lets the first spawns and deaths be counted.
        m_SpawnController.OnNewSpawn += OnNewSpawn;
        m_SpawnController.OnAllIsDeath += OnAllIsDeath;
        m_SpawnController.OnSomeoneDead += OnSomeoneDead;
        m_SpawnController.StartSpawn(m_SpawnPoints);
        m_UI.SetWave(m_Wave, m_SpawnCreepersCountInWave[m_Wave]);

        m_UI.SetWaveText(m_WaveMessagePart1 + m_SpawnCreepersCountInWave[m_Wave].ToString() + m_WaveMessagePart2);
    }

    /// <summary>
    /// Если это условие true, то миссия завершена 
    /// </summary>
    public bool Alive_Condition()
    {
        // Becomes true only after the last wave has been cleared.
        return m_AliveCondition;
    }

    public void AliveTrigger_OnEnd()
    {
        Player.Info.TF.position = m_TPOutPoint;
    }

    void OnNewSpawn(string name, int hash)
    {
        if (hash == m_CreeperHash)
        {
            m_CreeperCurrentCount++;
            // Once this wave's quota has spawned, MaxCount drops to 0, so the spawner makes no
            // more creepers until OnAllIsDeath opens the next wave.
            if (m_CreeperCurrentCount >= m_SpawnCreepersCountInWave[m_Wave])
            {
                RewriteSpawnerInfo(0, m_CreeperHash);
            }
        }
    }

    void OnAllIsDeath()
    {
        // Ignores reports that arrive after the last wave. At that point m_Wave is 4, which would
        // index past the quota array.
        if (m_Wave > m_WaveCount) return;

        // The spawner can report everyone dead before the whole quota has spawned. The wave only
        // counts as cleared once the full count has appeared and died.
        if (m_CreeperCurrentCount >= m_SpawnCreepersCountInWave[m_Wave])
        {
            // WaveEvent keeps its own counter starting at 0, so clearing the first wave reports 1.
            WaveEvent();
            m_Wave++;
            m_CreeperCurrentCount = 0;
            // After the third wave m_Wave becomes 4. The method returns here before that value is
            // used as an index.
            if (m_Wave > m_WaveCount)
            {
                m_AliveCondition = true;
                m_SpawnController.SetAutoDestroy(true);
                m_SpawnController.StopSpawnAll(false);
                return;
            }
            m_UI.SetWave(m_Wave, m_SpawnCreepersCountInWave[m_Wave]);
            m_UI.SetWaveText(m_WaveMessagePart1 + m_SpawnCreepersCountInWave[m_Wave].ToString() + m_WaveMessagePart2);
            // Reopens spawning for the next wave with a cap of 5. OnNewSpawn lowers the cap back
            // to 0 when that wave's quota is reached.
            RewriteSpawnerInfo(5, m_CreeperHash);
        }
    }

    void OnSomeoneDead(string name, int hash)
    {
        m_UI.IncrementCounter();
    }

    void RewriteSpawnerInfo(int maxCount, int hash)
    {
        DailyMissionSpawnController.SpawnControllerParametersAndSpawner _info = m_SpawnController.FindOfHash(hash);
        // An unknown hash leaves the spawner unchanged.
        if (_info == null) return;
        _info.MaxCount = maxCount;
        m_SpawnController.ChangeParameters(_info);
    }

    void CompleteMission(bool state)
    {
        // Удаляем ссылку
        OnCompleteMission -= CompleteMission;
        m_UI.DestroyThis();
    }

    void Update()
    {
        // While the mission runs, the current waypoint is checked on each tick of m_CheckTimer.
        if (IsMissionEnd) return;

        if (m_CheckTimer != null)
        {
            if (m_CheckTimer.ImprovedTick())
            {
                PrilaVan.SimpleWaypoint waypoint = GetCurrentTarget();
                if (waypoint != null) waypoint.Check(null);
            }
        }
    }
}
