/*
 * Plays the cutscene after grandma is brought home. On start it finds the
 * GrandmaDailyMissionPositions in its parents and teleports the player, and stage-end callbacks
 * show grandma's lines, localized by StaticData.RUL. Ending the cutscene persists the position
 * counter.
 */
using DailyMission;
using PrilaVan;
using UnityEngine;

public class AfterScene3_GoToHome : AbstractCutscene
{
	[SerializeField]
	private Transform m_PlayerPos;

	private GrandmaDailyMissionPositions m_GrandmaPositions;

	protected override void OnStart()
	{
		m_GrandmaPositions = GetComponentInParent<GrandmaDailyMissionPositions>();

		PlayerHelper.TeleportForCutscene(m_PlayerPos);
	}

	protected override void EndSettings()
	{
		// Writes the counter prepared in GrandmaDailyMissionPositions.Start, so the new value is
		// stored when this cutscene ends.
		m_GrandmaPositions.SaveParam();
	}

	public void Wait_OnEnd()
	{
		ShowDialog(StaticData.RUL? "Спасибо, внучек! Покушаю хоть теперь" : "Thank you, dearie! Now I have something to eat", 3, "grandma");
	}

	public void Dialog1_OnEnd()
	{
		ShowDialog(StaticData.RUL ? "А это мои пирожки домашние, для тебя, кушай!" : "And those are my homemade cakes for you to eat!", 3, "grandma");
	}

	public void EndCutScene_OnEnd()
	{

	}
}
