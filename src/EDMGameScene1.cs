using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class EDMGameScene1 : PrilaVan.IMission
{
    /// <summary>
    /// Хранит информацию о дропе сверху определенного мстителя в определённую(текущую) волну
    /// </summary>
    public class EntMissionCountParameters
    {
        private string m_Type;
        /// <summary>
        /// Хранит индентификатор оболочки мстителя
        /// </summary>
        private int m_Hash;

        /// <summary>
        /// Хранит информацию о том, сколько текущих мстителей заспавнено
        /// </summary>
        public int CurrentSpawnCount;
        /// <summary>
        /// Хранит информацию о том, сколько текущих мстителей убито
        /// </summary>
        public int KilledCount;
        /// <summary>
        /// Хранит информацию о том, сколько нужно убить мстителей
        /// </summary>
        public int WaveCount;
        /// <summary>
        /// Хранит информацию о том, сколько будет всего текущих мстителей создано 
        /// :CurrentSpawnCount
        /// </summary>
        public int MaxWaveCount;

        /// <summary>
        /// Хранит информацию о мстителей
        /// </summary>
        public string Type
        {
            get { return m_Type; }
            set
            {
                m_Type = value;
                // The hash is cached when the type is set, so spawner events can be matched by
                // int. It must equal the hash the spawner reports for this type.
                m_Hash = value.GetHashCode();
            }
        }
        /// <summary>
        /// Хранит индентификатор оболочки мстителя
        /// </summary>
        public int Hash => m_Hash;
    }

    // Пропуск диалога
    [SerializeField]
    private bool m_SKIP;
    public static bool SKIP;

    /// <summary>
    /// Хранит ссылку на точку игрока
    /// </summary>
    [SerializeField]
    private Transform m_PlayerPos;

    /// <summary>
    /// Хранит указатель на объект, хранящий точки
    /// </summary>
    [SerializeField]
    private Transform m_SpawnPosParent;
    /// <summary>
    /// Хранит ссылку на спавнер, который создает энтов
    /// </summary>
    [SerializeField]
    private DailyMissionSpawnController m_SpawnController;

    /// <summary>
    /// Хранит указатель на зону, в которую игрок должен вернуться
    /// </summary>
    [SerializeField]
    private TriggerZone m_TriggerZone;
    /// <summary>
    /// Хранит указатель на 2 зону
    /// </summary>
    [SerializeField]
    private TriggerZone m_TriggerZone2;

    /// <summary>
    /// Хранит информацию о музыке задания
    /// </summary>
    [SerializeField]
    private AudioClip m_AudioClip;

    /// <summary>
    /// Хранит указатель на префаб миссии. 
    /// Он будет положен в скрытый Canvas, который лежит в миссии
    /// </summary>
    [SerializeField]
    private GameObject m_UIPrefab;

    /// <summary>
    /// Хранит информацию о пользовательском интерфейсе
    /// </summary>
    MissionUI.EntsDailyUI m_UI;

    /// <summary>
    /// Хранит точки для спавна в месте, где спавнятся мстители
    /// </summary>
    Vector3[] m_SpawnPoints;

    /// <summary>
    /// Хранит состояние, для завершения миссии
    /// </summary>
    bool m_AliveCondition;

    /// <summary>
    /// Хранит информацию о том, было ли открыто первое входжение в зону задания
    /// </summary>
    bool m_FirstEnter;
    /// <summary>
    /// Хранит информацию о том, последняя ли волна закончилась
    /// </summary>
    bool m_Dirty;
    /// <summary>
    /// Хранит информацию о корутине красного экрана
    /// </summary>
    Coroutine m_RedCoroutine;

    /// <summary>
    /// Хранит первую часть сообщения о начале новой волны
    /// </summary>
    string m_WaveMessagePart1;
    /// <summary>
    /// Хранит вторую часть сообщения о начале новой волны
    /// </summary>
    string m_WaveMessagePart2;
    /// <summary>
    /// Хранит текущий номер волны
    /// </summary>
    int m_Wave = -1;
    /// <summary>
    /// Хранит информацию о том, в скольких зонах находится игрок
    /// </summary>
    int m_TriggerZones;

    /// <summary>
    /// Хранит информацию о целевом количестве волн
    /// </summary>
    int m_WaveCount; 

    /// <summary>
    /// Хранит информацию о хранилище данных для DailyMission: Defend Missions
    /// </summary>
    private EntDailyMissionPresetsStorage m_Storage;

    [SerializeField]
    ComponentPeriods m_WaveTimeAnalytic;

    [SerializeField]
    ComponentPeriods m_FirstPlayerHitAnalytic;

    // Хранит информацию о всех мстителях и их параметрах в какой-то волне
    List<EntMissionCountParameters> m_ParametersList = new List<EntMissionCountParameters>(3);

    /// <summary>
    /// Analytic wave counter, 1-based and separate from the 0-based m_Wave.
    /// </summary>
    int wave = 1;
    const int A_FirstKill = 0;
    const int A_WaveEnded = 1;
    const string BIG_ENT2 = "Ent_Big";
    const string SMALL_ENT2 = "Ent_Usual";
    bool m_AnalyticFirstKill;

    /// <summary>
    /// Awake функция, ответственная за инициализацию ui и хранилища пресетов
    /// </summary>
    void Awake()
    {
        // The preset storage must sit on this object or one of its parents.
        m_Storage = GetComponentInParent<EntDailyMissionPresetsStorage>();
        m_UI = DailyUIHelper.Set(m_UIPrefab).GetComponent<MissionUI.EntsDailyUI>();

        // Проверка пригодности
        bool _correct = false;
        if (!_correct)
            m_SKIP = false;
        m_SKIP = m_SKIP || SKIP;
    }
    #region Analytic
    private void Analytic_OutOfAmmo(bool state)
        => GameAnalytic.MainAnalytic.ActiveOutOfAmmo(state);
    #endregion
    /// <summary>
    /// Start функция, ответственная за старт миссии и прочих функций
    /// </summary>
    void Start()
    {
        MonoSingleton<CutsceneControl>.I.PrepareToGameScene();
        Init();
        MusicController.Stop(false);
        MusicController.Play(m_AudioClip, true, true);
        StartMission();
        InitAnalytic();
    }

    /// <summary>
    /// Turns off the out-of-ammo analytic that InitAnalytic turned on.
    /// </summary>
    private void OnDestroy()
    {
        Analytic_OutOfAmmo(false);
    }

    /// <summary>
    /// Загружает текущие параметры ивента
    /// </summary>
    /// <param name="wave"></param>
    void LoadSettings(int wave)
    {
        EntDailyMissionPresets _storage = 
            m_Storage.GetPreset(MonoSingleton<MiniKostilMissionController>.I.HaveMission ? 0 : 1);
        if (_storage == null) return;

        // Получаем кол-во волн
        m_WaveCount = _storage.WaveCount;
        // Проверка на завершение
        if (wave > m_WaveCount) return;

        // Узнаём параметры для мстителей
        MonsterCountAndMaxCount[] _monsterCountAndMaxCount = null;
        for (int i = 0; i < _storage.MonstersInWaves.Length; i++)
        {
            // Подборка параметров
            if (_storage.MonstersInWaves[i].Wave - 1 == wave)
            {
                _monsterCountAndMaxCount = _storage.MonstersInWaves[i].Monsters;
                break;
            }
        }

        // If no preset matches this wave, the parameter list keeps its previous values.
        if (_monsterCountAndMaxCount == null) return;

        bool _inList = false;

        for (int j = m_ParametersList.Count - 1; j >= 0; j--)
        {
            m_ParametersList[j].WaveCount = 0;
            m_ParametersList[j].MaxWaveCount = 0;
            m_ParametersList[j].CurrentSpawnCount = 0;
            m_ParametersList[j].KilledCount = 0;
        }

        for (int i = 0; i < _monsterCountAndMaxCount.Length; i++)
        {
            _inList = false;

            // Existing entries are reset in place, so the list holds one entry per monster type
            // across all waves. Types absent from the new wave get zero counts.
            for (int j = m_ParametersList.Count - 1; j >= 0; j--)
            {
                // Проверка на то, если мы нашли ранее созданные параметры, содержащие данного мстителя
                if (m_ParametersList[j].Hash == _monsterCountAndMaxCount[i].Hash)
                {
                    _inList = true;

                    m_ParametersList[j].WaveCount = _monsterCountAndMaxCount[i].Count;
                    m_ParametersList[j].MaxWaveCount = _monsterCountAndMaxCount[i].MaxCount;
                    m_ParametersList[j].CurrentSpawnCount = 0;
                    m_ParametersList[j].KilledCount = 0;
                    break;
                }
            }

            // Если мы не нашли мстителя в списке, то создаем нового ин-лист и начинаем работу с ним
            if (!_inList)
            {
                m_ParametersList.Add(new EntMissionCountParameters()
                {
                    Type = _monsterCountAndMaxCount[i].MonsterType,
                    WaveCount = _monsterCountAndMaxCount[i].Count,
                    MaxWaveCount = _monsterCountAndMaxCount[i].MaxCount,
                    CurrentSpawnCount = 0,
                    KilledCount = 0,
                });
            }
        }
    }

    /// <summary>
    /// Функция, ответственная за инициализацию текущего задания.
    /// Начинается с момента старта задания.
    /// </summary>
    void Init()
    {
        // Сообшение о начале волны
        m_WaveMessagePart1 = StaticData.RUL ? "НОВАЯ ВОЛНА.\n" : "NEW WAVE.\n";
        m_WaveMessagePart2 = StaticData.RUL ? " ЭНТОВ" : " ENTS";

        // Точки спавна энтов
        m_SpawnPoints = new Vector3[m_SpawnPosParent.childCount];

        for (int i = m_SpawnPoints.Length - 1; i >= 0; i--)
            m_SpawnPoints[i] = m_SpawnPosParent.GetChild(i).position;

        #region DailyMission
        // Подписка на события спавнера и абстрактора
        m_SpawnController.OnNewSpawn += OnSpawnNew;
        m_SpawnController.OnSomeoneDead += OnSomeoneDead;
        // Подписка на событие в абстракторе
        OnCompleteMission += EndMission;
        // Старт создания объектов
        m_SpawnController.StartSpawn(m_SpawnPoints);
        // Запрещаем спавн 
        // До того как берём начальную позицию 
        m_SpawnController.SetAllMaxCountInZero();
        // Вызов новой волны для начальной инициализации
        NewWave();

        // UI
        // Инициализация количества волн
        m_UI.SetWaves(m_WaveCount, true);
        #endregion

        // Телепорторт игрока в точку
        PlayerHelper.TeleportForCutscene(m_PlayerPos, false, 20f);

        // Подписка на события триггера, 
        // Если триггера на сцене нет, то игрок находится в зоне изначально
        if (m_TriggerZone != null)
        {
            m_TriggerZone.Enter += EnterAtZone;
            m_TriggerZone.Exit += ExitAtZone;
        }
        else if (m_TriggerZone2 == null)
        {
            // Первый вход
            FirstEnter();
            // Установка кол-ва триггер-зон
            m_TriggerZones = 1;
        }

        if (m_TriggerZone2 != null)
        {
            m_TriggerZone2.Enter += EnterAtZone;
            m_TriggerZone2.Exit += ExitAtZone;
        }
    }

    /// <summary>
    /// Завершение миссии 
    /// </summary>
    /// <param name="state"></param>
    void EndMission(bool state)
    {
        // Удаляем ссылку
        m_UI.DestroyThis();
        OnCompleteMission -= EndMission;

        MusicController.Stop(true);
    }

    /// <summary>
    /// Если это условие true, то миссия считается завершенной 
    /// </summary>
    public bool PlayerTaskAlive_Condition() 
    {
        return m_AliveCondition; 
    }

    /// <summary>
    /// Если в зоне, то true
    /// </summary>
    public bool InZone_Condition()
    {
        return m_TriggerZones > 0;
    }

    /// <summary>
    /// Ивент выхода из зоны триггера
    /// </summary>
    void ExitAtZone()
    {
        // Counts overlapping zones. Leaving one of two overlapping zones gives no warning; the
        // warning starts only when the count reaches 0.
        m_TriggerZones--;
        if (m_TriggerZones > 0) return;

        ReturnImportantTarget();
        // A coroutine cannot start on an inactive object, so the red screen is skipped then.
        if (!gameObject.activeSelf || !gameObject.activeInHierarchy) return;

        // Активируем ui, врубаем красный свет
        m_UI.ShowAttention(0.1f, 0.0f);
        m_RedCoroutine = StartCoroutine(RedScreen());
    }

    /// <summary>
    /// Ивент входа в зону триггера
    /// </summary>
    void EnterAtZone()
    {
        m_TriggerZones++;
        // Only the step from 0 to 1 zones matters. Re-entering clears the warning, and the first
        // entry shows the wave text instead.
        if (m_TriggerZones > 1) return;

        if (!m_FirstEnter)
        {
            m_FirstEnter = true;
            FirstEnter();
        }
        else
        {
            // Деактивируем ui
            m_UI.HideAttention(false, 0.1f);
            // Убивает красный экран
            if (m_RedCoroutine != null)
            {
                StopCoroutine(m_RedCoroutine);
                m_RedCoroutine = null;
            }
            Color _clr = m_UI.RedScreenColor;
            _clr.a = 0.0f;
            m_UI.RedScreenColor = _clr;
        }
    }

    /// <summary>
    /// Первый вход в зону триггера
    /// </summary>
    void FirstEnter()
    {
        // Активируем ui
        m_UI.SetActiveWaveBar(true);
        // Меняем текст предупредительный
        string _message = m_WaveMessagePart1;
        int _count = 0;
        for (int i = m_ParametersList.Count - 1; i >= 0; i--)
            _count += m_ParametersList[i].WaveCount;
        _message += _count.ToString();
        _message += m_WaveMessagePart2;
        m_UI.SetWaveText(_message);
    }

    /// <summary>
    /// Красный экран, затопляющий своей яростью игрока
    /// </summary>
    IEnumerator RedScreen()
    {
        float _maxTimer = 10f;
        float _timer = _maxTimer;

        Color _clr = m_UI.RedScreenColor;
        _clr.a = 0f;

        while (_timer > 0)
        {
            _timer -= TimeManager.TimeDeltaTime;
            if (_timer < 0f) _timer = 0.0f;
            // Alpha rises from 0 to 0.5 over 10 s; after 5 s outside it is 0.25. If the player
            // stays out, the mission fails.
            _clr.a = Mathf.Lerp(0.0f, 0.5f, (_maxTimer - _timer) / 10f);
            m_UI.RedScreenColor = _clr;

            yield return null;
        }

        SetEvent(-1, "Выход из зоны");
        OnCompleteMission(false);

        // Отписка после успешного завершения не требуется

        if (m_TriggerZone != null)
        {
            m_TriggerZone.Enter -= EnterAtZone;
            m_TriggerZone.Exit -= ExitAtZone;
        }


        if (m_TriggerZone2 != null)
        {
            m_TriggerZone2.Enter -= EnterAtZone;
            m_TriggerZone2.Exit -= ExitAtZone;
        }
    }

    /// <summary>
    /// При создании нового объекта
    /// </summary>
    /// <param name="nameGroup"></param>
    /// <param name="hash"></param>
    void OnSpawnNew(string nameGroup, int hash)
    {
        for (int i = m_ParametersList.Count - 1; i >= 0; i--)
        {
            // Находим Хэшкод в оболочках
            if (m_ParametersList[i].Hash == hash)
            {
                // Инкремент кол-ва созданных
                m_ParametersList[i].CurrentSpawnCount++;

                // Проверка на достижение созданного объекта
                if (m_ParametersList[i].CurrentSpawnCount >= m_ParametersList[i].WaveCount)
                {
                    // Приостановка создания объекта
                    ChangeParameters(m_ParametersList[i].Hash, 0);
                }

                // Т.к. объект Hash уникален, то смело остановить цикл
                break;
            }
        }
    }

    /// <summary>
    /// При смерти одного из объектов
    /// </summary>
    /// <param name="nameGroup"></param>
    /// <param name="hash"></param>
    void OnSomeoneDead(string nameGroup, int hash)
    {
        // Первое убийство
        if (!m_AnalyticFirstKill)
        {
            m_AnalyticFirstKill = true;
            Analytic_Send(A_FirstKill);
        }

        // Проверка на пропуск
        if (m_SKIP)
        {
            OnCompleteMission(true);
            return;
        }

        // Закончена ли волна
        bool _dataIsAdapted = true;

        for (int i = m_ParametersList.Count - 1; i >= 0; i--)
        {
            // Находим Хэшкод в оболочках
            if (m_ParametersList[i].Hash == hash)
            {
                m_ParametersList[i].KilledCount++;
            }
            // Пока не "проведём" по всем коллекциям, не понимаем, 
            // закончена ли волна
            if (m_ParametersList[i].KilledCount < m_ParametersList[i].WaveCount)
            {
                _dataIsAdapted = false;
            }
        }

        // Смена интерфейса
        m_UI.IncrementCounter();

        // Если проверка завершена
        if (_dataIsAdapted)
        {
            EndWave();
        }
    }

    /// <summary>
    /// Старт новой волны
    /// </summary>
    void NewWave()
    {
        // m_Wave starts at -1, so the call from Init makes it 0. The UI shows m_Wave + 1.
        m_Wave++;
        LoadSettings(m_Wave);
        int _countInformationInWave = 0;
        for (int i = m_ParametersList.Count - 1; i >= 0; i--)
        {
            ChangeParameters(m_ParametersList[i].Hash,
                             m_ParametersList[i].MaxWaveCount);
            _countInformationInWave += m_ParametersList[i].WaveCount;
        }
        // Смена интерфейса
        m_UI.SetWave(m_Wave + 1, _countInformationInWave);
        // No banner for the first wave, because FirstEnter shows that text when the zone is
        // entered.
        if (m_Wave != 0 && m_Wave < m_WaveCount)
            m_UI.SetWaveText(m_WaveMessagePart1
                + _countInformationInWave
                + m_WaveMessagePart2);
    }

    /// <summary>
    /// Окончание волны
    /// </summary>
    void EndWave()
    {
        // Blocks further completion from kills that arrive during the 2 s delay after the last
        // wave.
        if (m_Dirty) return;

        Analytic_SendWave();

        // Если текущая волна не равна количеству волн в конце задания
        // Запускаем новую волну
        if (m_Wave + 1 < m_WaveCount)
        {
            NewWave();
        }
        // Иначе конец и завершения
        else
        {
            m_Dirty = true;
            // Небольшая задержка, чтоб успеть отрисовать интерфейс
            TimerController.StaticAddTimer(2.0f, InnerComplete);
        }
    }

    /// <summary>
    /// Функция завершения внутреннего
    /// Вызывается, если последняя волна завершена
    /// </summary>
    void InnerComplete()
    {
        // Устанавливаем состояние для перехода к следующей миссии
        m_AliveCondition = true;
    }

    /// <summary>
    /// Меняет состояние спавнера исходя из нынешней волны и обновляет его состояния Вкл\Выкл
    /// </summary>
    void ChangeParameters(int hash, int count)
    {
        DailyMissionSpawnController.SpawnControllerParametersAndSpawner _info =
                        m_SpawnController.FindOfHash(hash);
        _info.MaxCount = count;
        m_SpawnController.ChangeParameters(_info);
    }

    void Update()
    {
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

    // Смерть в бою
    protected override void OnPlayerDeath(DeathArgs args)
    {
        SetWaveMessage();
    }

    private void SetWaveMessage()
    {
        AddEventMessage(wave + " волна");
    }

    #region Analytic
    private void InitAnalytic()
    {
        Analytic_OutOfAmmo(true);
        Analytic_FirstPlayerHit(true);
        m_WaveTimeAnalytic.Restart();
        m_FirstPlayerHitAnalytic.Restart();
    }

    private void Analytic_FirstPlayerHit(bool state)
    {
        // Removing the handler before adding it means it is never registered twice.
        UnitStaticEvents.GlobalTakenDamage -= Analytic_OnDamage;
        if (state) UnitStaticEvents.GlobalTakenDamage += Analytic_OnDamage;
    }

    private bool CheckIsEnt(GameObject source)
    {
        bool state = source != null;
        if (state)
        {
            ObjectIdentifier identifier = source.GetComponent<ObjectIdentifier>();
            state = identifier != null; 
            if (state)
            {
                string name = identifier.GetName();
                state = name == SMALL_ENT2 || name == BIG_ENT2;
            }
        }
        return state;
    }

    /// <summary>
    /// Если первое попадание
    /// </summary>
    /// <param name="obj"></param>
    /// <param name="args"></param>
    private void Analytic_OnDamage(object obj, DamageArgs args)
    {
        IOwner owner = args.Dmg.Owner;
        // Counts only damage dealt by the player to a small or big ent.
        if (owner != null && owner.GameObj == Player.Info.GO && CheckIsEnt(args.Dmg.Source as GameObject))
        {
            // Больше не отслеживаем урон
            Analytic_FirstPlayerHit(false);

            // Отправляем новое событие
            AddEventMessage("Первое попадание в энта");

            // Отправляем время до попадания
            if (m_FirstPlayerHitAnalytic)
            {
                AddEventMessage(m_FirstPlayerHitAnalytic.GetCurrentPeriodString());
                m_FirstPlayerHitAnalytic.Active = false;
            }
            // Отправляем сообщения
            SetSimpleEvent();
        }
    }

    /// <summary>
    /// Отправляет сообщение
    /// 0 - убит первый энт
    /// </summary>
    /// <param name="id"></param>
    private void Analytic_Send(int id)
    {
        string commentary = string.Empty;
        switch (id)
        {
            case A_FirstKill:
                commentary = "Убит первый энт";
                break;

            default:
                break;
        }
        SetSimpleEvent(commentary);

    }

    private void Analytic_SendWave()
    {
        // Stops reporting after m_WaveCount waves.
        if (wave > m_WaveCount) return;

        AddEventMessage("Пройдена " + wave + " волна");
        wave++;

        if (m_WaveTimeAnalytic)
        {
            AddEventMessage(m_WaveTimeAnalytic.GetCurrentPeriodString());
            m_WaveTimeAnalytic.Restart();
        }

        SetSimpleEvent();
    }
    #endregion
}
