/*
 * Spreads McLifeMover agents over weighted targets, optionally including the player. Each target's
 * MaxCount is its PartInAll share of the current mover count, and CurrentCount tracks how many
 * movers point at it. Update handles one mover per frame in round-robin order: it drops destroyed
 * or inactive movers, releases the mover's current target, then sends it to the nearest target
 * still within quota. Death events, removed targets and newly added movers keep the counts and
 * quotas in step.
 */
using System.Collections.Generic;
using PrilaVan;
using UnityEngine;

public class DynamicTargetManager_OnlyForMcLife : MonoBehaviour
{
	[System.Serializable]
	public class TargetContainer
	{
		public IObjectForWaypoint SpawnerTarget;
		public Transform Target;
		public float PartInAll;

		[HideInInspector]
		public int MaxCount;
		[HideInInspector]
		public int CurrentCount;
	}

	[Header("Если PartInAll <= 0, то цель в этом не участвует")]
	[SerializeField]
	private float m_PlayerPartInAll;
	[SerializeField]
	private List<TargetContainer> m_Targets = new List<TargetContainer>();

	private List<McLifeMover> m_Movers = new List<McLifeMover>();
	private List<System.Action> m_AdditingActions = new List<System.Action>();

	[SerializeField]
	private float m_AdditingRemoveDistance = 30;

	private float m_SumAllTargets;
	private int m_CurrentMover;
	/// <summary>
	/// Squared distances from the last processed mover to each target, in m_Targets order; an entry
	/// is set to -1 when its target is found full.
	/// </summary>
	private float[] m_Lengths;

	private float m_SqrRemoveDistance;

	private int m_KostylPreferredPlayerToken;

	public void AddLifeMover(McLifeMover mover)
	{
		m_Movers.Add(mover);

		// Counts this mover against the player target. If no player target exists yet, the token
		// keeps growing, and the whole amount is added the next time a player target is found.
		m_KostylPreferredPlayerToken++;
		for (int i = m_Targets.Count - 1; i >= 0; i--)
		{
			if (m_Targets[i].Target == Player.Info.TF)
			{
				m_Targets[i].CurrentCount += m_KostylPreferredPlayerToken;
				m_KostylPreferredPlayerToken = 0;
				break;
			}
		}

		var lc = mover.GetComponent<LifeControl>();
		if (lc != null)
		{
			lc.AfterDeath += OnDeathMover;
		}

		// m_SumAllTargets stays zero until Start has summed the weights, so quotas are not
		// computed before then.
		if (m_SumAllTargets > 0)
			RecalculateMaxCount();
	}

	public void AddAdditingAction(System.Action act)
	{
		if (act != null)
			m_AdditingActions.Add(act);
	}

	public void CheckDistanceAndRemove()
	{
		if (m_Targets.Count == 1 && m_Lengths.Length > 0)
		{
			// Compares squared values, so no square root is needed; the default of 30 units gives
			// a cutoff of 900.
			if (m_Lengths[0] > m_SqrRemoveDistance)
			{
				var lc = m_Movers[m_CurrentMover].GetComponent<LifeControl>();

				if (lc == null)
					return;

				lc.Kill(null, false);
			}
		}
		else
		{

		}
	}

	private void OnDeathMover(object sender, DeathArgs args)
	{
		var lc = (LifeControl)sender;

		if (lc == null)
			return;

		lc.AfterDeath -= OnDeathMover;

		var mover = lc.GetComponent<McLifeMover>();

		if (mover == null)
			return;

		var target = mover.GetTarget();

		// Unlike RemoveCountInTarget, this decrements every container that points at the same
		// transform.
		for (int i = m_Targets.Count - 1; i >= 0; i--)
		{
			if (m_Targets[i].Target == target)
			{
				m_Targets[i].CurrentCount--;
			}
		}

		var removed = m_Movers.Remove(mover);

		if (removed)
			RecalculateMaxCount();
	}

	private void Start()
	{
		m_SqrRemoveDistance = m_AdditingRemoveDistance * m_AdditingRemoveDistance;

		if (m_PlayerPartInAll > 0)
		{
			TargetContainer playerTarget = new TargetContainer();
			playerTarget.Target = Player.Info.TF;
			playerTarget.PartInAll = m_PlayerPartInAll;
			m_Targets.Add(playerTarget);
		}

		// Walks backward so RemoveAt does not skip the next entry. A target without a Transform
		// takes the spawner's object; containers whose spawner returns null, or whose weight is
		// not positive, are dropped.
		for (int i = m_Targets.Count - 1; i >= 0; i--)
		{
			if (m_Targets[i].Target == null)
			{
				var go = m_Targets[i].SpawnerTarget.Get();

				if (go == null)
				{
					m_Targets.RemoveAt(i);
					continue;
				}
				else
				{
					m_Targets[i].Target = go.transform;
				}
			}

			if (m_Targets[i].PartInAll <= 0)
			{
				m_Targets.RemoveAt(i);
			}
			else
			{
				m_SumAllTargets += m_Targets[i].PartInAll;
			}
		}

		RecalculateMaxCount();
	}

	private void Update()
	{
		int count = m_Movers.Count;

		if (count == 0 || m_SumAllTargets <= 0)
		{
			return;
		}

		if (m_CurrentMover >= count)
		{
			m_CurrentMover = 0;
		}

		// A destroyed mover is removed without advancing m_CurrentMover, so the mover that shifts
		// into this slot is handled next frame.
		if (m_Movers[m_CurrentMover] == null)
		{
			m_Movers.RemoveAt(m_CurrentMover);
			return;
		}

		if (!m_Movers[m_CurrentMover].gameObject.activeSelf)
		{
			var inactiveMover = m_Movers[m_CurrentMover];
			RemoveCountInTarget(inactiveMover.GetTarget());

			var inactiveLc = inactiveMover.GetComponent<LifeControl>();
			if (inactiveLc != null)
			{
				inactiveLc.AfterDeath -= OnDeathMover;
			}

			m_Movers.RemoveAt(m_CurrentMover);
			RecalculateMaxCount();
			return;
		}

		CheckAllTargetsOnNull();

		m_Lengths = CalculateDistance(m_Movers[m_CurrentMover].transform.position, m_Targets);

		// Releases the mover's own slot first, so its current target can be chosen again without
		// counting it twice.
		RemoveCountInTarget(m_Movers[m_CurrentMover].GetTarget());

		int tryCount = 0;
		while (tryCount++ < 10)
		{
			int index = FindMinDistance(m_Lengths);

			if (index < 0) // Нет цели с таким расстоянием
			{
				break;
			}

			// The test uses <= before the increment, so a target can end up with MaxCount + 1
			// movers.
			if (m_Targets[index].CurrentCount <= m_Targets[index].MaxCount)
			{
				m_Targets[index].CurrentCount++;

				m_Movers[m_CurrentMover].SetNewTarget(m_Targets[index].Target);
				break;
			}
			else
			{
				m_Lengths[index] = -1;
			}
		}

		if (tryCount > 8)
		{
			Debug.Log("WHILE TROUBLE");
		}

		if (m_AdditingActions.Count > 0)
		{
			for (int i = m_AdditingActions.Count - 1; i >= 0; i--)
			{
				m_AdditingActions[i]();
			}
		}

		m_CurrentMover++;
	}

	private void RemoveCountInTarget(Transform target)
	{
		for (int i = m_Targets.Count - 1; i >= 0; i--)
		{
			if (m_Targets[i].Target == target)
			{
				m_Targets[i].CurrentCount--;
				break;
			}
		}
	}

	private void CheckAllTargetsOnNull()
	{
		bool recalculate = false;
		int playerCount = 0;

		for (int i = m_Targets.Count - 1; i >= 0; i--)
		{
			// A destroyed Transform compares equal to null. The movers counted on it are moved
			// onto the player target, and the weights are summed again.
			if (m_Targets[i].Target == null)
			{
				playerCount += m_Targets[i].CurrentCount;
				m_Targets.RemoveAt(i);

				recalculate = true;
			}
		}
		if (recalculate)
		{
			m_SumAllTargets = 0;

			for (int i = m_Targets.Count - 1; i >= 0; i--)
			{
				if (m_Targets[i].PartInAll > 0)
				{
					m_SumAllTargets += m_Targets[i].PartInAll;
				}

				if (m_Targets[i].Target == Player.Info.TF)
				{
					m_Targets[i].CurrentCount += playerCount;
				}
			}

			RecalculateMaxCount();
		}
	}

	/// <summary>
	/// Returns the index of the smallest non-negative value, or -1 if there is none. It seeds from
	/// the last non-negative entry and scans downward with a strict compare, so ties keep the
	/// higher index: [4, -1, 2, 2] gives 3. A single-element array returns 0 without checking its
	/// value.
	/// </summary>
	private int FindMinDistance(float[] lengths)
	{
		if (lengths == null || lengths.Length == 0)
		{
			return -1;
		}
		if (lengths.Length == 1)
		{
			return 0;
		}

		float min = -1;
		int minIndex = -1;

		for (int i = lengths.Length - 1; i >= 0; i--)
		{
			if (lengths[i] >= 0)
			{
				min = lengths[i];
				minIndex = i;
				break;
			}
		}

		if (minIndex == -1)
		{
			return minIndex;
		}

		for (int i = minIndex; i >= 0; i--)
		{
			if (min > lengths[i] && lengths[i] >= 0)
			{
				min = lengths[i];
				minIndex = i;
			}
		}

		return minIndex;
	}

	private float[] CalculateDistance(Vector3 origin, List<TargetContainer> targets)
	{
		float[] result = new float[targets.Count];

		for (int i = targets.Count - 1; i >= 0; i--)
		{
			Vector3 point = targets[i].Target.position;

			result[i] = (origin.x - point.x) * (origin.x - point.x) + (origin.y - point.y) * (origin.y - point.y) + (origin.z - point.z) * (origin.z - point.z);
		}

		return result;
	}

	private void RecalculateMaxCount()
	{
		int count = m_Movers.Count;

		if (m_SumAllTargets <= 0 || count == 0)
			return;

		for (int i = m_Targets.Count - 1; i >= 0; i--)
		{
			// Adding 0.5 before the int cast rounds to the nearest integer. With weights 1 and 3
			// and 10 movers, 0.25 * 10 + 0.5 = 3 and 0.75 * 10 + 0.5 = 8, so quotas can total more
			// than the mover count.
			m_Targets[i].MaxCount = (int)((m_Targets[i].PartInAll / m_SumAllTargets) * count + 0.5f);
		}
	}
}
