/*
 * Shows the "Tutorial1" reward window over a blurred camera. When the window fires HideEvent,
 * CloseReward unsubscribes and completes the mission, and the EndScene handler removes the blur.
 */
using PrilaVan;

namespace Tutorial
{
	public class GameScene5 : IMission
	{
		private void Start()
		{
			InitScene();
		}

		void InitScene()
		{
			CameraUtillity.MainBlur(true);
			MonoSingleton<CutsceneControl>.I.PrepareToGameScene();
			MonoSingleton<RewardWindowController>.I.HideEvent += CloseReward;
			MonoSingleton<RewardWindowController>.I.ShowRewardWindow("Tutorial1");
			OnCompleteMission += EndScene;
		}

		private void CloseReward()
		{
			MonoSingleton<RewardWindowController>.I.HideEvent -= CloseReward;
			OnCompleteMission(true);
		}

		private void OnClick(int id, bool state)
		{
			if (!state)
			{
				OnCompleteMission(true);
			}
		}

		private void OnDisable()
		{
		}

		private void EndScene(bool state)
		{
			CameraUtillity.MainBlur(false);
		}
	}
}
