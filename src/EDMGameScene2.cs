/*
 * Runs the boss fight of a daily mission. Start loads boss-phase monster counts from a preset,
 * starts the spawn controller with every max count at zero, teleports the player and spawns the
 * boss, which raises the counts for the listed types. When the boss dies, spawning stops; once no
 * spawned monster is left, a 3-second timer sets the condition reported by
 * PlayerTaskAlive_Condition. Leaving every trigger zone starts a 10-second red-screen countdown
 * that fails the mission unless the player returns first.
 */
using DailyMission;
using PrilaVan;
using MissionUI;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;


public class EDMGameScene2 : IMission
{
	[SerializeField]
	private Transform m_PlayerPosition;
	[SerializeField]
	private Transform m_SpawnPosParent;
	[SerializeField]
	private DailyMissionSpawnController m_SpawnController;
	[SerializeField]
	private SpawnerForWaypoint m_BossSpawner;
	[SerializeField]
	private TriggerZone m_TriggerZone;
	[SerializeField]
	private TriggerZone m_TriggerZone2;
	[SerializeField]
	private AudioClip m_AudioClip;
	[SerializeField]
	private GameObject m_UIPrefab;

	private List<EDMGameScene1.EntMissionCountParameters> m_ParametersList = new List<EDMGameScene1.EntMissionCountParameters>(3);

	private EntDailyMissionPresetsStorage m_Storage;
	private EntsDailyUI m_UI;

	private LifeControl m_BossLifeControl;
	private Vector3[] m_SpawnPoints;

	/// <summary>
	/// Count of zones the player is inside; with no zones at all it starts at 1, so the player counts
	/// as inside; with only zone 2 it starts at 0 and leaving zone 2 drives it to 0.
	/// </summary>
	private int m_TriggerZones;
	private bool m_AliveCondition;
	private bool m_HalfBossHP;

	private Coroutine m_RedCoroutine;

	private const int A_BossKilled = 0;
	private const int A_AllEntsKilled = 1;

	private void Awake()
	{
		m_Storage = GetComponentInParent<EntDailyMissionPresetsStorage>();
		m_UI = DailyUIHelper.Set(m_UIPrefab).GetComponent<EntsDailyUI>();
	}


	private void Start()
	{
		// LoadPreset must run before Init, since Init ends in BossSpawn, which applies
		// m_ParametersList.
		LoadPreset();
		MonoSingleton<CutsceneControl>.I.PrepareToGameScene();
		Init();
		MusicController.Stop(true);
		MusicController.Play(m_AudioClip, true, true);

		StartMission();
	}

	private void Init()
	{
		m_UI.ForceHideWaveText();
		m_SpawnPoints = new Vector3[m_SpawnPosParent.childCount];

		for (int i = m_SpawnPoints.Length - 1; i >= 0; i--)
		{
			m_SpawnPoints[i] = m_SpawnPosParent.GetChild(i).position;
		}

		// Spawning starts with every max count at zero; BossSpawn later raises only the types
		// listed in the preset.
		m_SpawnController.StartSpawn(m_SpawnPoints);
		m_SpawnController.SetAllMaxCountInZero();
		PlayerHelper.Teleport(m_PlayerPosition);

		// EndMission runs for both outcomes, including the failure raised in RedScreen.
		OnCompleteMission += EndMission;

		if (m_TriggerZone != null)
		{
			m_TriggerZone.Enter += EnterAtZone;
			m_TriggerZone.Exit += ExitAtZone;
		}
		else
		{
			m_TriggerZones = m_TriggerZone2 == null ? 1 : 0;
		}

		if (m_TriggerZone2 != null)
		{
			m_TriggerZone2.Enter += EnterAtZone;
			m_TriggerZone2.Exit += ExitAtZone;
		}

		BossSpawn();
	}

	private void LoadPreset()
	{
		// Looks the preset up by int; the storage's int overload returns the first preset whatever
		// id is passed.
		var presets = m_Storage.GetPreset(MonoSingleton<MiniKostilMissionController>.I.HaveMission ? 0 : 1);

		if (presets == null)
			return;

		var bossMonsters = presets.MonstersAtBoss;

		for (int j = 0; j < bossMonsters.Length; j++)
		{
			m_ParametersList.Add(new EDMGameScene1.EntMissionCountParameters () { Type = bossMonsters[j].MonsterType, WaveCount = bossMonsters[j].Count });
		}
	}

	private void EndMission(bool state)
	{
		OnCompleteMission -= EndMission;
		MusicController.Stop(true);
		m_UI.DestroyThis();
	}

	public bool PlayerTaskAlive_Condition()
	{
		return m_AliveCondition;
	}


	public bool InZone_Condition()
	{
		return m_TriggerZones > 0;
	}
	//ТУТ ИДЕТ ДЕЙСТВИЯ ЕСЛИ ИГРОК ВЫШЕЛ ИЗ ЗОНЫ
	private void ExitAtZone()
	{
		m_TriggerZones--;
		// Only leaving the last zone the player was in starts the warning.
		if (m_TriggerZones > 0) return;


		ReturnImportantTarget();
		// StartCoroutine cannot run on an inactive GameObject, so the warning is skipped in that
		// case.
		if (!gameObject.activeSelf || !gameObject.activeInHierarchy) return;
		m_UI.ShowAttention(0.1f, 0.0f);

		m_RedCoroutine = StartCoroutine(RedScreen());
	}
	//тут действия если енли игрок оставаться в зоне игры
	private void EnterAtZone()
	{
		m_TriggerZones++;
		// Only the first zone entered from outside clears the warning, cancels the countdown and
		// resets the red overlay to transparent.
		if (m_TriggerZones > 1) return;

		m_UI.HideAttention(false, 0.1f);

		if (m_RedCoroutine != null)
		{
			StopCoroutine(m_RedCoroutine);
			m_RedCoroutine = null;
		}

		var color = m_UI.RedScreenColor;
		color.a = 0;
		m_UI.RedScreenColor = color;


	}
	private IEnumerator RedScreen()//ТУТ ГЕНЕРИРУЕТСЯ КРИЧАЩИЙ ЭКРАН         // КРИКАААА и ЕСЛИ ИГРОК ВЫШИЛ ЗА РАДИУС
	{
		float maxTimer = 10;
		float timer = maxTimer;

		Color clr = m_UI.RedScreenColor;
		clr.a = 0f;

		// Alpha rises linearly from 0 to 0.5 over 10 seconds of TimeManager time, for example 0.25
		// after 5 seconds. The timer is clamped at 0, so the last frame reaches exactly 0.5.
		while (timer > 0)
		{
			timer -= TimeManager.TimeDeltaTime;
			if (timer < 0) timer = 0f;

			clr.a = Mathf.Lerp(0f, 0.5f, (maxTimer - timer) / maxTimer);

			m_UI.RedScreenColor = clr;

			yield return null;
		}
		SetEvent(-1, "Вышел из зоны");
		// Fails the mission, which also calls EndMission through the subscription made in Init.
		// The zone handlers are then detached, so later exits do not start another countdown.
		OnCompleteMission(false);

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
	private void BossSpawn()//ТУТ ИНСТАНЦИРУЕТСЯ БосС
	{
		var go = m_BossSpawner.Get();
		m_BossLifeControl = go.GetComponent<LifeControl>();

		// Without a LifeControl, the boss UI and the preset counts are never applied.
		if (m_BossLifeControl == null)
			return;

		m_BossLifeControl.ChangeHealth += OnBossChangeHealth;
		m_BossLifeControl.EmptyDeath += OnBossIsDead;


		m_UI.SetActiveWaveBar(false);

		for (int i = m_ParametersList.Count - 1; i >= 0; i--)
		{
			ChangeParameters(m_ParametersList[i].Hash, m_ParametersList[i].WaveCount);
		}

		m_UI.SetActiveBossHP(true);
	}

	private void OnBossChangeHealth(FloatValue vi)
	{
		// Set once, the first time normalized health falls below 0.65, and never cleared.
		if (!m_HalfBossHP && vi.Normalize() < 0.65f)
		{
			m_HalfBossHP = true;
		}

		m_UI.SetBossHPValue(vi.Normalize());
	}

	private void OnBossIsDead()
	{
		SendAnalytic(A_BossKilled);
		m_BossLifeControl.EmptyDeath -= OnBossIsDead;
		m_BossLifeControl.ChangeHealth -= OnBossChangeHealth;
		m_SpawnController.StopSpawnAll();
		m_UI.SetActiveBossHP(false);

		// Monsters spawned earlier may still be alive after spawning stops; completion then waits
		// for the controller's OnAllIsDeath.
		if (m_SpawnController.IsAnyIsLive())
		{
			m_SpawnController.OnAllIsDeath += OnAllIsDead;
			m_UI.SetWaveText(StaticData.RUL ? "УНИЧТОЖЬ ОСТАВШИХСЯ МОНСТРОВ!" : "Eliminate remaining monsters!", -1);
		}
		else
		{
			SendAnalytic(A_AllEntsKilled);
			TimerController.StaticAddTimer(3, InnerCompleteMission);
		}
	}

	private void OnAllIsDead()
	{
		SendAnalytic(A_AllEntsKilled);
		m_SpawnController.OnAllIsDeath -= OnAllIsDead;

		TimerController.StaticAddTimer(3, InnerCompleteMission);
	}

	private void InnerCompleteMission()
	{
		// Completion is not raised here; this only flips the flag read by
		// PlayerTaskAlive_Condition.
		m_AliveCondition = true;
	}

	private void ChangeParameters(int hash, int count)
	{
		// Finds the spawn parameters by the hash of the preset's MonsterType and sets their cap.
		var param = m_SpawnController.FindOfHash(hash);
		param.MaxCount = count;
		m_SpawnController.ChangeParameters(param);
	}

	private void Update()
	{
		// Once the mission has ended, no target is checked.
		if (IsMissionEnd)
			return;

		

		if (m_CheckTimer != null && m_CheckTimer.ImprovedTick())
		{
			var t = GetCurrentTarget();

			if (t != null)
			{
				t.Check();
			}
		}
	}

	private void SendAnalytic(int id)
	{
		string text = string.Empty;

		switch (id)
		{
			case A_BossKilled:
				text = "Игрок убил босса";
				break;

			case A_AllEntsKilled:
				text = "Игрок добил энтов";
				break;

			default:
				break;
		}

		// Ids other than the two constants leave text empty, so nothing is sent.
		if (text != string.Empty)
			SetSimpleEvent(text);
	}
}
