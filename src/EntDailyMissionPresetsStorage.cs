/*
 * Holds serialized boss-fight presets, each with a difficulty name, a wave count, boss-phase
 * monster counts and per-wave counts. The storage returns either its first preset or one matched
 * by difficulty name.
 */
using UnityEngine;

	public class EntDailyMissionPresetsStorage : MonoBehaviour
	{
		[SerializeField]
		private EntDailyMissionPresets[] m_Presets;

		public EntDailyMissionPresets GetPreset(int id)
		{
			// Returns the first preset; id is not read.
			return m_Presets[0];
		}

		public EntDailyMissionPresets GetPreset(string id)
		{
			// Searching from the end, the last preset with a matching difficulty wins; returns
			// null if none matches.
			for (int i = m_Presets.Length - 1; i >= 0; i--)
			{
				if (m_Presets[i].Difficulty.CompareTo(id) == 0)
				{
					return m_Presets[i];
				}
			}

			return null;
		}
	}

	[System.Serializable]
	public class EntDailyMissionPresets
	{
		public string Difficulty;
		public int WaveCount;
		public MonsterCount[] MonstersAtBoss;
		public MonsterCountInWave[] MonstersInWaves;
	}

	[System.Serializable]
	public class MonsterCount
	{
		public string MonsterType;
		public int Count;

		private int m_Hash;
		private bool m_HaveHash;

		public int Hash
		{
			get
			{
				// The hash is computed on first read and cached, so a later change to MonsterType
				// is not reflected.
				if (!m_HaveHash)
				{
					m_Hash = MonsterType.GetHashCode();
					m_HaveHash = true;
				}

				return m_Hash;
			}
		}
	}

	[System.Serializable]
	public class MonsterCountAndMaxCount : MonsterCount
	{
		public int MaxCount;
	}

	[System.Serializable]
	public class MonsterCountInWave
	{
		public int Wave;
		public MonsterCountAndMaxCount[] Monsters;
	}
