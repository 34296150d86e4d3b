/*
 * Each frame finds the box zone holding the player's controlled object and tells
 * EnvironmentSoundComponent.ChangeZone only when that zone changes. It reports Empty once the
 * player leaves all zones. Zones are sorted largest first and scanned from the end, so a smaller
 * zone nested inside a larger one wins.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class EnvironmentSoundZonesController : MonoBehaviour
{
	[SerializeField]
	EnvironmentSoundZonesContainer[] m_Zones;


	Action<EnvironmentSoundComponent.AmbientSoundZone> m_ChangeAction;
	List<EnvironmentSoundZonesContainer> m_ListZones;
	int m_LastEnterZone = -1;


	void Awake()
	{
		// Converting the method group once keeps Update from creating a delegate on every change.
		m_ChangeAction = EnvironmentSoundComponent.ChangeZone;

		Init();
	}
	void Init()
	{
		m_ListZones = new List<EnvironmentSoundZonesContainer>(m_Zones);
		m_ListZones.Sort(0, m_ListZones.Count, EnvironmentSoundZonesContainer.Comparer);

		for (int i = m_ListZones.Count-1; i >= 0; i--)
		{
			m_ListZones[i].Init();
		}
	}

	void Update()
	{
		Vector3 pos = Player.CurrentObjectPlayerControl.position;
		int len = m_ListZones.Count;
		for (int i = len-1; i >= 0; i--)
		{
			if(m_ListZones[i].InThisZone(pos))
			{
				if(m_LastEnterZone != i)
				{
					m_LastEnterZone = i;
					m_ChangeAction(m_ListZones[i].Zone);
				}
				// The first containing zone, the smallest, wins.
				return;
			}
		}

		if(m_LastEnterZone != -1)
		{
			m_LastEnterZone = -1;
			m_ChangeAction(EnvironmentSoundComponent.AmbientSoundZone.Empty);
		}
	}


	[Serializable]
	public class EnvironmentSoundZonesContainer : IComparer<EnvironmentSoundZonesContainer>
	{
		public EnvironmentSoundComponent.AmbientSoundZone Zone;
		public Vector3 Center;
		public Vector3 Size;

		/// <summary>
		/// Per axis x, y, z, holds (max, min). It is filled by Init, which must run before
		/// InThisZone. For example, Center.x 10 and Size.x 4 give (12, 8).
		/// </summary>
		Vector2[] m_Bounds = new Vector2[3];

		/// <summary>
		/// A shared instance used only for its Compare, which ignores its own fields.
		/// </summary>
		public static readonly EnvironmentSoundZonesContainer Comparer = new EnvironmentSoundZonesContainer();

		int IComparer<EnvironmentSoundZonesContainer>.Compare(EnvironmentSoundZonesContainer x, EnvironmentSoundZonesContainer y)
		{
			float xVal = x.Size.sqrMagnitude;
			float yVal = y.Size.sqrMagnitude;
			// Sorts by squared diagonal length of Size, larger first, so the largest zone comes
			// first.
			return xVal == yVal ? 0 : xVal > yVal ? -1 : 1;
		}

		public void Init()
		{
			m_Bounds[0].x = Center.x + Size.x * 0.5f;
			m_Bounds[0].y = Center.x - Size.x * 0.5f;

			m_Bounds[1].x = Center.y + Size.y * 0.5f;
			m_Bounds[1].y = Center.y - Size.y * 0.5f;
			
			m_Bounds[2].x = Center.z + Size.z * 0.5f;
			m_Bounds[2].y = Center.z - Size.z * 0.5f;
		}

		public bool InThisZone(Vector3 pos)
		{
			// The inequalities are strict, so a point exactly on a face counts as outside.
			return pos.x < m_Bounds[0].x && pos.x > m_Bounds[0].y && 
					pos.y < m_Bounds[1].x && pos.y > m_Bounds[1].y && 
					pos.z < m_Bounds[2].x && pos.z > m_Bounds[2].y;
		}
	}
}
