/*
 * Holds mission reward tables keyed by main-loop ID and ads flag, and picks the reward for the
 * current loop. RewardValues copies the given table under a comparer that matches keys by ID text
 * and flag. GetReward looks up DailyLoop.MainLoopID and, when that key is absent, falls back to
 * the cheapest reward with the same ads flag. MissionParametersContainer pairs a mission ID with
 * its rewards.
 */
using System.Collections;
using System.Collections.Generic;
using MissionUI;
using UnityEngine;
using UnityEngine.UI;

namespace MissionParameters
{
	public class RewardIDContainer
	{
		public string MainLoopID;
		public bool Ads;
		public RewardIDContainer(string mainLoopID, bool ads)
		{
			MainLoopID = mainLoopID;
			Ads = ads;
		}
	}

	public class RewardContainer
	{
		public int MoneyReward;

		public RewardContainer(int moneyReward)
		{
			MoneyReward = moneyReward;
		}
	}

	public class RewardValues
	{
		Dictionary<RewardIDContainer, RewardContainer> m_Rewards;

		public RewardValues(Dictionary<RewardIDContainer, RewardContainer> rewards)
		{
			// The copy compares keys by value, so two source entries with the same ID and flag
			// make the Dictionary constructor throw.
			m_Rewards = new Dictionary<RewardIDContainer, RewardContainer>(rewards, new RewardEqualityComparer());
		}

		public RewardContainer GetReward(bool ads)
		{
			if (DailyLoop.MainLoopID == string.Empty || m_Rewards == null || m_Rewards.Count == 0)
				return null;

			RewardContainer result = null;

			var t = new RewardIDContainer(DailyLoop.MainLoopID, ads);
			if (!m_Rewards.TryGetValue(t, out result))
			{
				// The fallback keeps the smallest MoneyReward among entries with the requested
				// flag, so entries of 100 and 50 give 50. If no entry has that flag, the result
				// stays null.
				int min = 0;
				foreach (var item in m_Rewards)
				{
					if (result == null && item.Key.Ads == ads)
					{
						result = item.Value;
						min = result.MoneyReward;
					}
					else
					{
						if (item.Value.MoneyReward < min && item.Key.Ads == ads)
						{
							result = item.Value;
							min = result.MoneyReward;
						}
					}
				}
			}
			return result;
		}

		public class RewardEqualityComparer : IEqualityComparer<RewardIDContainer>
		{
			bool IEqualityComparer<RewardIDContainer>.Equals(RewardIDContainer x, RewardIDContainer y)
			{
				return string.Compare(x.MainLoopID, y.MainLoopID) == 0 && x.Ads == y.Ads;
			}

			int IEqualityComparer<RewardIDContainer>.GetHashCode(RewardIDContainer obj)
			{
				return (obj.MainLoopID + (obj.Ads ? "ADS" : "NOADS")).GetHashCode();
			}
		}
	}

	public class MissionParametersContainer
	{
		public string ID;
		public RewardValues Reward;

		public MissionParametersContainer(string id)
		{
			ID = id;
		}
		public MissionParametersContainer SetReward(RewardValues reward)
		{
			Reward = reward;
			return this;
		}
	}
}
