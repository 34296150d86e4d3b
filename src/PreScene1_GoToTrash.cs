/*
 * Opening cutscene of the grandma mission. It teleports the player to m_PlayerPos and, as each
 * stage ends, shows grandma's lines, localized by StaticData.RUL, asking for a ride to find bread.
 */
using DailyMission;
using PrilaVan;
using UnityEngine;

public class PreScene1_GoToTrash : AbstractCutscene {

	[SerializeField]
	private Transform m_PlayerPos;

	protected override void OnStart()
	{
		PlayerHelper.TeleportForCutscene(m_PlayerPos);
	}

	public void Wait_OnEnd()
	{
		ShowDialog(StaticData.RUL ? "Милок, отвези меня за хлебушком!" : "Dearie, drive me to a place where I can find bread!", 3, "grandma");
	}

	public void Dialog1_OnEnd()
	{
		ShowDialog(StaticData.RUL ? "А я тебя пирожками угощу!" : "I'll give you some cakes!", 3, "grandma");
	}

	public void EndCutScene_OnEnd()
	{
		
	}
}
