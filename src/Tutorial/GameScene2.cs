/*
 * Runs the second tutorial mission and its analytics. Start hooks the spawner so that each spawned
 * enemy's death adds to KILLLS, makes the player immortal, places them at StartPlayer and starts
 * the mission; completion undoes the immortality, stops the music and unhooks the spawner. Once
 * KILLLS reaches countKills, Update accumulates time, and OnTrigger becomes true after
 * TimerToWaitEnd more seconds. The player's 1st, 3rd and 7th kills and 10th, 20th and 30th shots
 * are reported through SetSimpleEvent; a CountFire watching projectiles reports the shots.
 * SpendAmmo uses the same threshold scheme for ammo drops.
 */
using System;
using UnityEngine;
using PrilaVan;
using ZombieSpawner;

namespace Tutorial
{
	/// <summary>
	/// Сцена 2: дом возле атомной станции
	/// </summary>
	public class GameScene2 : IMission
	{
		/// <summary>
		/// События
		/// </summary>
		private const int EVENT_KillFirst = 100;
		private const int EVENT_SpendAmmo1 = 200;
		private const int EVENT_SpendAmmo2 = 300;
		private const int EVENT_SpendAmmo3 = 400;
		private const int EVENT_KillAllEnemies = 600;

		/// <summary>
		/// Counts only kills credited to the player, while KILLLS counts every death of a spawned
		/// enemy.
		/// </summary>
		private int             m_CountKillPlayer;
		private CountFire		m_AnalyticFireCount;

		/// <summary>
		/// Начальная позиция игрока
		/// </summary>
		[SerializeField]
		private Transform			StartPlayer;

		[SerializeField]
		private float				TimerToWaitEnd = 3.0f;
		[SerializeField]
		private int					countKills = 10;

		[SerializeField]
		private AudioClip			m_AudioClip;

		/// <summary>
		/// Seconds since KILLLS reached countKills; OnTrigger compares it with TimerToWaitEnd.
		/// </summary>
		private float time = 0;
		private int KILLLS = 0;

		[SerializeField]
		private ZombieMainSpawner	spawner;

		/// <summary>
		/// отправка на сервер
		/// </summary>
		/// <param name="_event"></param>
		private void SendEvent(int _event)
		{
			// Only EVENT_KillAllEnemies has a text; any other code passes null.
			string message = null;
			switch (_event)
			{
				case EVENT_KillAllEnemies:
					message = "Все противники уничтожены";
					break;
			}
			SetSimpleEvent(message);
		}

		private void SetKillMessage(int value)
		{
			SetSimpleEvent("Игрок убил " + value + " противник.");
		}

		private void OnKillsEnemy(IOwner killer, int count, int max)
		{
			// A kill counts for the player when the damage owner's GameObj is Player.Info.GO;
			// deaths with no owner are skipped.
			if (killer != null && killer.GameObj == Player.Info.GO)
			{
				m_CountKillPlayer++;

				if (m_CountKillPlayer == 1)
				{
					SetKillMessage(1);
				}
				if (m_CountKillPlayer == 3)
				{
					SetKillMessage(3);
				}
				if (m_CountKillPlayer == 7)
				{
					SetKillMessage(7);
				}
			}

			// Equality means the all-killed event goes out once, on the death that makes KILLLS
			// equal countKills (the 10th with the default value).
			if (KILLLS == countKills)
			{
				SendEvent(EVENT_KillAllEnemies);
			}
		}

		private void FireAnalyticActive(bool state)
		{
			if (m_AnalyticFireCount == null)
			{
				// Built once and reused afterwards. Its thresholds are 10, 20 and 30 shots, each
				// reported once, in that order, as it is reached.
				m_AnalyticFireCount = new CountFire(Player.Info, 3);
				m_AnalyticFireCount.Add(10);
				m_AnalyticFireCount.Add(20);
				m_AnalyticFireCount.Add(30);

				m_AnalyticFireCount.FireEvent += (int value) => 
				{
					SetSimpleEvent("Игрок сделал " + value + " выстрел.");
				};
			}

			// Called with false from OnDestroy, this unhooks the projectile handler.
			m_AnalyticFireCount.Active(state);
		}

		private void Awake()
		{
			FireAnalyticActive(true);
		}

		public bool OnTrigger()
		{
			// For example, with the defaults this is true once 10 enemies have died and 3 more
			// seconds have passed.
			return KILLLS >= countKills && time >= TimerToWaitEnd;
		}

		private void OnSpawn(GameObject go)
		{
			ILifeEvents life = go.GetComponentInChildren<ILifeEvents>();

			if (life != null)
			{
				// Removing before adding leaves a single subscription even if the same object is
				// reported as spawned again.
				life.AfterDeath -= OnDeath;
				life.AfterDeath += OnDeath;
			}
		}

		private void OnDeath(object sender, DeathArgs args)
		{
			ILifeEvents life = sender as ILifeEvents;
			if (life != null)
			{
				// The handler removes itself, so each OnSpawn subscription counts at most one
				// death.
				life.AfterDeath -= OnDeath;
			}

			KILLLS++;

			OnKillsEnemy(args.DeathInfo.Dmg.Owner, KILLLS, countKills);
		}

		private void Start()
		{
			spawner.THISISSPAAAAAAAAWN += OnSpawn;

			OnCompleteMission += EndMission;

			//Не умер от взрыва
			MonoSingleton<PlayerController>.I.PlayerTarget.LifeControl.Immortal = true;
			MonoSingleton<PlayerController>.I.PlayerTarget.TF.position = StartPlayer.position;
			MonoSingleton<PlayerController>.I.PlayerTarget.TF.rotation = StartPlayer.rotation;

			MonoSingleton<CutsceneControl>.I.PrepareToGameScene();

			OnCompleteMission += OnComp;

			MusicController.Play(m_AudioClip, true, true);

			StartMission();
		}

		private void OnDestroy()
		{
			FireAnalyticActive(false);
		}

		private void onDeathPlayer(GameObject go)
		{
			go.transform.position = StartPlayer.position;
		}

		private void EndMission(bool yes)
		{
			//Стин ульта
			MusicController.Stop(true);

			//Не умер от взрыва
			MonoSingleton<PlayerController>.I.PlayerTarget.LifeControl.Immortal = false;
			spawner.THISISSPAAAAAAAAWN -= OnSpawn;
		}

		private void OnComp(bool yes)
		{
		}

		private void Update()
		{
			if (IsMissionEnd == true)
				return;

			// The wait timer runs only after the kill target is met, and only while the mission
			// has not ended.
			if (KILLLS >= countKills)
			{
				time += Time.deltaTime;
			}

			//Текущий вэйпоинт не активен, происходит действие с ним
			if (m_CheckTimer != null && m_CheckTimer.ImprovedTick())
			{
				SimpleWaypoint curTarget = GetCurrentTarget();
				if (curTarget != null)
				{
					curTarget.Check(null);
				}
			}
		}
	}

	/// <summary>
	/// Аналитика по трате патронов
	/// </summary>
	public class SpendAmmo
	{
		[SerializeField]
		private CharacterInfo			m_Char;
		[SerializeField]
		private System.Collections.Generic.List<int>	m_Count;

		/// <summary>
		/// Index of the next threshold in m_Count; m_CountSpend counts the drops seen, and
		/// m_LastCount is the last ammo value read.
		/// </summary>
		private int						m_CurrentCount;
		private int						m_CountSpend;
		private int						m_LastCount;

		public SpendAmmo(CharacterInfo info)
		{
			m_Char = info;
			m_Count = new System.Collections.Generic.List<int>(10);
		}

		public event System.Action<int> Spend;

		/// <summary>
		/// Counts each drop in FullAmmo of the current weapon as one spend, whatever the size of
		/// the drop. A reading of 0 is neither counted nor stored. Thresholds are matched in list
		/// order: with [10, 20] the 10th drop fires Spend(10) and the 20th fires Spend(20), but
		/// with [20, 10] the first entry is passed and the second never matches.
		/// </summary>
		private void OnChangeCurrentWeaponData()
		{
			if (m_CurrentCount >= m_Count.Count)
				return;
			
			int currentAmmo = m_Char.Inventory.Weapons.CurrentWeapon.Ammo.FullAmmo;
			if (currentAmmo != 0 && currentAmmo < m_LastCount)
			{
				m_LastCount = currentAmmo;
				m_CountSpend++;

				if (m_Count[m_CurrentCount] == m_CountSpend)
				{
					m_CurrentCount++;
					if (Spend != null)
						Spend(m_CountSpend);
				}
			}
		}

		private void OnChangeCurrentWeapon()
		{
			// Takes a new baseline on a weapon switch, so the next drop is measured against the
			// new weapon's ammo.
			m_LastCount = m_Char.Inventory.Weapons.CurrentWeapon.Ammo.FullAmmo;
		}

		public void Active(bool state)
		{
			//Полезная инфа в этот патрон
			m_Char.Inventory.Weapons.ChangeCurrentWeapon -= OnChangeCurrentWeapon;
			m_Char.Inventory.Weapons.ChangeCurrentWeaponData -= OnChangeCurrentWeaponData;

			if (state == true)
			{
				// Unsubscribing first means repeated Active(true) calls leave one subscription per
				// handler.
				m_Char.Inventory.Weapons.ChangeCurrentWeapon += OnChangeCurrentWeapon;
				m_Char.Inventory.Weapons.ChangeCurrentWeaponData += OnChangeCurrentWeaponData;
			}
		}

		public void Reset()
		{
			// Only the threshold index returns to 0; the spend count is kept.
			m_CurrentCount = 0;
		}

		public void Add(int value)
		{
			// Non-positive thresholds are logged and rejected, and duplicates are ignored; the
			// order of adding is the order of matching.
			if (value <= 0)
			{
				Debug.LogError("Зачем тебе информация о трате <=0 патронов");
				return;
			}

			if (m_Count.Contains(value) == false)
			{
				m_Count.Add(value);
			}
		}

		public void Remove(int value)
		{
			if (m_Count.Contains(value))
			{
				m_Count.Remove(value);
			}
		}
	}

	/// <summary>
	/// Аналитика по вылетевшим пулям
	/// </summary>
	public class CountFire
	{
		[SerializeField]
		private CharacterInfo			m_Char;
		[SerializeField]
		private System.Collections.Generic.List<int>	m_CountList;

		/// <summary>
		/// Index of the next threshold in m_CountList; m_Count counts this character's projectile
		/// activations.
		/// </summary>
		private int						m_CurrentCount;
		private int						m_Count;

		public CountFire(CharacterInfo info, int capacity)
		{
			m_Char = info;
			m_CountList = new System.Collections.Generic.List<int>(capacity);
		}

		public event System.Action<int> FireEvent;

		~CountFire()
		{
			Projectile.Active -= OnActiveProj;
		}

		/// <summary>
		/// Runs on every projectile activation and returns early once all thresholds are passed.
		/// Only activations with status true whose owner's GameObj is m_Char.GO are counted; with
		/// thresholds 10, 20 and 30, the 10th such shot fires FireEvent(10).
		/// </summary>
		private void OnActiveProj(Projectile proj, bool status)
		{
			if (m_CurrentCount >= m_CountList.Count)
				return;

			if (proj == null || status == false)
				return;

			IOwner owner = proj.Data.Owner;
			if (owner != null && owner.GameObj == m_Char.GO)
			{
				m_Count++;
				if (m_CountList[m_CurrentCount] == m_Count)
				{
					m_CurrentCount++;
					if (FireEvent != null)
						FireEvent(m_Count);
				}
			}
		}

		public void Active(bool state)
		{
			// Unsubscribing first keeps a single subscription, and Active(false) leaves none.
			Projectile.Active -= OnActiveProj;

			if (state == true)
			{
				Projectile.Active += OnActiveProj;
			}
		}

		public void Reset()
		{
			m_CurrentCount = 0;
		}

		public void Add(int value)
		{
			// Non-positive thresholds are logged and rejected, and duplicates are ignored.
			if (value <= 0)
			{
				Debug.LogError("Зачем тебе информация о трате <=0 патронов");
				return;
			}

			if (m_CountList.Contains(value) == false)
			{
				m_CountList.Add(value);
			}
		}

		public void Remove(int value)
		{
			if (m_CountList.Contains(value))
			{
				m_CountList.Remove(value);
			}
		}
	}
}
