/*
 * Runs timed enemy spawning for a mission across named groups and reports spawns and deaths as
 * events. StartSpawn initializes groups with candidate positions, subscribes to their events and
 * enables the component. While it runs, Update ticks every group, and each group waits for its
 * timer, then spawns at a random free position until it reaches MaxCount. Deaths lower a group's
 * count, and OnAllIsDeath fires only when no group has anyone alive. After StopSpawnAll the
 * component either disables itself or, with auto-destroy on, waits for all deaths plus a delay and
 * destroys its GameObject.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DailyMissionSpawnController : MonoBehaviour
{
	[System.Serializable]
	public class SpawnControllerParameters
	{
		public string GroupName;
		public int MaxCount = 5;
		public float TimeInterval = 3f;
	}

	[System.Serializable]
	public class SpawnControllerParametersAndSpawner : SpawnControllerParameters
	{
		/// <summary>
		/// Set from GroupName only in Init and not serialized, so lookups by name or hash rely on
		/// Init having run.
		/// </summary>
		[System.NonSerialized]
		public int NameHash;
		public BatchSpawnerWithPositions Spawner;
		public Vector3 OverlapHalfSize = new Vector3(0.5f, 1f, 0.5f);

		Vector3 m_OverlapPositionOffset;
		MasterTimer m_Timer;
		List<Vector3> m_SpawnPositions;
		int m_CurrentCount;
		/// <summary>
		/// Stays true after the timer fires until a spawn succeeds. A group at its maximum, or with
		/// every position blocked, therefore spawns as soon as it can instead of waiting another
		/// interval.
		/// </summary>
		bool m_TimeForSpawn;

		Collider[] clds = new Collider[20];

		public event System.Action<string, int> OnNewInnerSpawn;
		public event System.Action<string, int> OnInnerSomeoneDead;
		public event System.Action OnInnerAllIsDeath;


		public void Init(Vector3[] positions)
		{
			NameHash = GroupName.GetHashCode();
			m_SpawnPositions = new List<Vector3>(positions.Length);
			for (int i = 0; i < positions.Length; i++)
			{
				m_SpawnPositions.Add(positions[i]);
			}
			m_Timer = new MasterTimer(0f, TimeInterval, 1f);
			// Lifts the overlap box so its bottom sits 0.1 above the point; with the default
			// half-size y of 1, the center is 1.1 up and the box spans 0.1 to 2.1.
			m_OverlapPositionOffset = new Vector3(0f, OverlapHalfSize.y + 0.1f);
		}

		public void Update()
		{
			// A null timer means Init never ran for this group; MaxCount 0 stops new spawns
			// without touching units already alive.
			if (m_Timer == null || MaxCount == 0)
				return;

			if (m_TimeForSpawn)
			{
				if (m_CurrentCount < MaxCount)
				{
					Spawn();
				}
			}
			else m_TimeForSpawn = m_Timer.Tick();
		}

		public void SomeoneWillDead(object sender, DeathArgs args)
		{
			LifeControl lifeControl = sender as LifeControl;
			// Unsubscribing keeps one death from being counted twice.
			if (lifeControl != null)
				lifeControl.AfterDeath -= SomeoneWillDead;

			m_CurrentCount--;
			OnInnerSomeoneDead.Invoke(GroupName, NameHash);
			if (m_CurrentCount <= 0)
			{
				if (OnInnerAllIsDeath != null)
					OnInnerAllIsDeath.Invoke();
			}
		}

		public void SetNewMaxOnTimer()
		{
			m_Timer.SetMax(TimeInterval);
		}

		public bool IsHaveLive()
		{
			return m_CurrentCount > 0;
		}

		void Spawn()
		{
			if (MaxCount <= 0)
				return;

			// Works on a copy so rejected positions are dropped only for this attempt, and each
			// pick is uniform among those left. If every position is blocked, the method returns
			// with the timer and flag unchanged and tries again next frame.
			List<Vector3> candidates = m_SpawnPositions.GetRange(0, m_SpawnPositions.Count);
			Vector3 position = TransUtil.V3Zero;
			int index = 0;

			while (candidates.Count > 0)
			{
				index = MasterScript.rand.Next(0, candidates.Count);
				position = candidates[index];
				if (CanUseThisPosition(position))
					break;
				candidates.RemoveAt(index);
			}

			if (candidates.Count == 0)
				return;

			Spawner.SetPosition(position);
			Spawner.Spawn();
			m_TimeForSpawn = false;
			m_Timer.SetTimerToMax();
			m_CurrentCount++;

			if (OnNewInnerSpawn != null)
				OnNewInnerSpawn.Invoke(GroupName, NameHash);
		}

		bool CanUseThisPosition(Vector3 point)
		{
			var count = Physics.OverlapBoxNonAlloc(point + m_OverlapPositionOffset, OverlapHalfSize, clds);
			// A full buffer may mean colliders were cut off, so the query is repeated with the
			// allocating overload and its result becomes the new buffer.
			if (count == clds.Length)
			{
				clds = Physics.OverlapBox(point + m_OverlapPositionOffset, OverlapHalfSize);
				count = clds.Length;
			}

			// Every collider must be accepted by ProcessingObjectsOnMission, which may deactivate
			// it as a side effect; one refusal rejects the point.
			for (int i = 0; i < count; i++)
			{
				if (!ProcessingObjectsOnMission.TryProcessedObject(clds[i].gameObject))
				{
					return false;
				}
			}
			return true;
		}
	}

	public event System.Action<string, int> OnNewSpawn;
	public event System.Action<string, int> OnSomeoneDead;
	public event System.Action OnAllIsDeath;

	[SerializeField] bool m_AutoDestroyAfterStop;
	[SerializeField] float m_DelayBeforeDestroy = 3f;
	[SerializeField] SpawnControllerParametersAndSpawner[] m_SpawnParameters;

	bool m_ItsAlive;
	MasterTimer m_DelayBeforeDestroyTimer;

	public void StartSpawn(Vector3[] spawnPositions)
	{
		for (int i = m_SpawnParameters.Length - 1; i >= 0; i--)
		{
			m_SpawnParameters[i].Init(spawnPositions);
			m_SpawnParameters[i].OnNewInnerSpawn += OnInnerNewSpawn;
			m_SpawnParameters[i].OnInnerAllIsDeath += InnerAllIsDeath;
			m_SpawnParameters[i].OnInnerSomeoneDead += InnerSomeoneDead;
		}
		StartSpawn();
	}

	public void StartSpawn(List<Vector3[]> spawnPositions)
	{
		// Pairs position arrays with groups by index and ignores extra arrays. Groups beyond the
		// list stay uninitialized and never spawn, so with 2 arrays and 3 groups, group 2 does
		// nothing.
		var range = spawnPositions.Count > m_SpawnParameters.Length ? m_SpawnParameters.Length : spawnPositions.Count;

		for (int i = 0; i < range; i++)
		{
			m_SpawnParameters[i].Init(spawnPositions[i]);
			m_SpawnParameters[i].OnNewInnerSpawn += OnInnerNewSpawn;
			m_SpawnParameters[i].OnInnerAllIsDeath += InnerAllIsDeath;
			m_SpawnParameters[i].OnInnerSomeoneDead += InnerSomeoneDead;
		}
		StartSpawn();
	}

	void StartSpawn()
	{
		// Dropping the destroy timer cancels any self-destruction pending from an earlier stop.
		m_DelayBeforeDestroyTimer = null;
		m_ItsAlive = true;
		enabled = true;
	}

	public void StopSpawnAll(bool force = false)
	{
		m_ItsAlive = false;
		if (force)
		{
		}
	}

	public void SetAutoDestroy(bool state)
	{
		m_AutoDestroyAfterStop = state;
	}

	public SpawnControllerParametersAndSpawner FindOfName(string name)
	{
		return FindOfHash(name.GetHashCode());
	}

	public SpawnControllerParametersAndSpawner FindOfHash(int hash)
	{
		for (int i = m_SpawnParameters.Length - 1; i >= 0; i--)
		{
			if (m_SpawnParameters[i].NameHash == hash)
				return m_SpawnParameters[i];
		}
		return null;
	}

	public bool ChangeParameters(SpawnControllerParameters param)
	{
		if (param == null)
			return false;
		// Matches on the hash of the group name; only MaxCount and TimeInterval are copied onto
		// the group found.
		var hash = param.GroupName.GetHashCode();
		for (int i = m_SpawnParameters.Length - 1; i >= 0; i--)
		{
			if (hash == m_SpawnParameters[i].NameHash)
			{
				m_SpawnParameters[i].MaxCount = param.MaxCount;
				if (m_SpawnParameters[i].TimeInterval != param.TimeInterval)
				{
					m_SpawnParameters[i].TimeInterval = param.TimeInterval;
					m_SpawnParameters[i].SetNewMaxOnTimer();
				}
				return true;
			}
		}
		return false;
	}

	public void SetAllMaxCountInZero()
	{
		for (int i = 0; i < m_SpawnParameters.Length; i++)
		{
			m_SpawnParameters[i].MaxCount = 0;
		}
	}

	public void ClearNeeded()
	{
		for (int i = m_SpawnParameters.Length - 1; i >= 0; i--)
		{
			MasterScript.DestroyAllChildrens(m_SpawnParameters[i].Spawner.gameObject);
		}
	}

	public bool IsAnyIsLive()
	{
		for (int i = m_SpawnParameters.Length - 1; i >= 0; i--)
		{
			if (m_SpawnParameters[i].IsHaveLive())
				return true;
		}
		return false;
	}


	private void OnInnerNewSpawn(string groupName, int nameHash)
	{
		if (OnNewSpawn != null)
			OnNewSpawn.Invoke(groupName, nameHash);
	}

	private void InnerAllIsDeath()
	{
		// Skips the scan when nobody listens; otherwise a single group with anyone alive holds the
		// event back.
		if (OnAllIsDeath == null)
			return;

		for (int i = m_SpawnParameters.Length - 1; i >= 0; i--)
		{
			if (m_SpawnParameters[i].IsHaveLive())
				return;
		}
		OnAllIsDeath.Invoke();
	}

	private void InnerSomeoneDead(string groupName, int nameHash)
	{
		if (OnSomeoneDead != null)
			OnSomeoneDead.Invoke(groupName, nameHash);
	}


	private void Update()
	{
		if (!m_ItsAlive)
		{
			if (m_AutoDestroyAfterStop)
			{
				// The delay timer is created only once every group is empty, so destruction waits
				// for all deaths and then the delay.
				if (m_DelayBeforeDestroyTimer == null)
					CheckAllDeath();
				else if (m_DelayBeforeDestroyTimer.Tick())
				{
					Destroy(gameObject);
				}
			}
			else
			{
				enabled = false;
			}
		}
		else InnerUpdate();
	}

	private void InnerUpdate()
	{
		for (int i = m_SpawnParameters.Length - 1; i >= 0; i--)
		{
			m_SpawnParameters[i].Update();
		}
	}

	private void CheckAllDeath()
	{
		for (int i = m_SpawnParameters.Length - 1; i >= 0; i--)
		{
			if (m_SpawnParameters[i].IsHaveLive())
				return;
		}
		m_DelayBeforeDestroyTimer = new MasterTimer(m_DelayBeforeDestroy, m_DelayBeforeDestroy, 1f);
	}
}
