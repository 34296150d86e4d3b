/*
 * Picks which grandma position set to use, copies its trash, car and spawn points into public
 * fields, then sets Init for readers such as the driving mission. The index comes from a
 * PlayerPrefs counter: early runs go through the sets in order, later runs pick at random, and the
 * counter is written back only when SaveParam is called.
 */
using System.Collections.Generic;
using UnityEngine;

namespace DailyMission
{
	public class GrandmaDailyMissionPositions : MonoBehaviour
	{
		public Vector3 TrashPosition;
		public Vector3 CarPosition;
		public Vector3[] SpawnPoints;
		public int PointNumber;
		public int PresetNumber;
		public bool Init;
		public VehicleInfo Car;
		public DailyMissionSpawnController SpawnController;

		private int m_SavedPoint;
		private readonly string m_PrefsKey = "GrandmaDailyPositionSaved";

		private void Start()
		{
			m_SavedPoint = LoadParam();

			int max = MonoSingleton<DailyMissionPositions>.I.GetCountPositions(MissionType.Grandma);

			// Sequential phase: with 3 sets, stored values 0, 1 and 2 select sets 0, 1 and 2 and
			// store 1, 2 and 3.
			if (m_SavedPoint < max)
			{
				max = m_SavedPoint;
				PresetNumber = m_SavedPoint;
				m_SavedPoint++;
			}
			else
			{
				PresetNumber = max - 1;
				// Random phase: the stored value is the last pick plus max. With max 3 and a
				// stored 4, set 1 is excluded, a pick is made from {0, 2}, for example 2, and 5 is
				// stored.
				int notSaved = m_SavedPoint - max;
				// With max of 1 the only point is kept, so the clean list is never empty.
				List<int> clean = new List<int>(max);

				for (int i = 0; i < max; i++)
				{
					if (i != notSaved || max == 1)
					{
						clean.Add(i);
					}
				}

				int get = clean[MasterScript.rand.Next(0, clean.Count)];
				m_SavedPoint = get + max;
				max = get;
			}

			var pos = MonoSingleton<DailyMissionPositions>.I.GetPosition<GrandmaPositionsAtPacket>(MissionType.Grandma, max);
			TrashPosition = pos.GetTrash();
			SpawnPoints = pos.GetSpawns();
			CarPosition = pos.GetCarPoint();
			PointNumber = max;
			Init = true;
		}

		private int LoadParam()
		{
			return PlayerPrefs.GetInt(m_PrefsKey, 0);
		}

		public void SaveParam()
		{
			PlayerPrefs.SetInt(m_PrefsKey, m_SavedPoint);
		}
	}
}
