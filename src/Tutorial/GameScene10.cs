/*
 * A short mission step: at start it opens the Tutorial2 reward window and starts the mission.
 * Closing the window sets the flag that Condition_ScreenScore returns. Whenever m_CheckTimer
 * ticks, Update asks the current waypoint to check itself with a null position.
 */
using UnityEngine;
using PrilaVan;
using Doors;

namespace Tutorial
{
	/// <summary>
	/// Сцена 9: поговорить насчет очищенной зоны
	/// </summary>
	public class GameScene10 : IMission
	{
		private bool screenScore;

		private void Start()
		{
			InitScene();
		}

		private void InitScene()
		{
			MonoSingleton<CutsceneControl>.I.PrepareToGameScene();

			MonoSingleton<RewardWindowController>.I.HideEvent += CloseReward;
			MonoSingleton<RewardWindowController>.I.ShowRewardWindow("Tutorial2");

			StartMission();
		}

		public bool Condition_ScreenScore()
		{
			return screenScore;
		}

		private void CloseReward()
		{
			// The handler removes itself, so only the first hiding of the window is handled.
			MonoSingleton<RewardWindowController>.I.HideEvent -= CloseReward;

			screenScore = true;
		}

		private void Update()
		{
			if (IsMissionEnd == true)
				return;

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
}
