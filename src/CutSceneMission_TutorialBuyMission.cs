/*
 * Tutorial cutscene about buying missions. On start it re-enables the trigger zone under the
 * grandpa object, turns off the fade preparation and plays its music. Its public steps fly the owl
 * to its place, make it speak, show two dialog lines in Russian or English depending on
 * StaticData.RUL, and turn the player and grandpa toward each other and back through position
 * tweens.
 */
using PrilaVan;
using MyTween;
using Tutorial;
using UnityEngine;

public class CutSceneMission_TutorialBuyMission : AbstractCutscene
{
    [SerializeField]
	private AudioClip m_AudioClip;
    
	[SerializeField]
	private OwlInCutScene owl;
    [SerializeField]
	private Transform owlPlace;

    [SerializeField]
	private MyTweenPosition playerLookAt;
	[SerializeField]
	private MyTweenPosition grandpaLookAt;
	

	protected override void OnStart()
	{
		GameObject grandp = SpecialObjectsStorage.GetObject("A_GRANDPA");
		if(grandp != null)
		{
			// The search includes inactive children, so the trigger zone is found even while it is
			// switched off.
			GameObject d = grandp.GetComponentInChildren<TriggerZone>(true).gameObject;
			if (d != null)
			{
				d.SetActive(true);
			}
		}
		// Setting this before the cutscene starts makes CutscenePrepare call StartCutScene rather
		// than PrepareToCutScene.
		m_PrepareOrStart = false;

		MusicController.Play(m_AudioClip, true, true);
	}

	public void OwlIncoming(float duration)
	{
		owl.Fly(owlPlace);
		owl.SetLookTarget(owlPlace);
        // The owl's animation time matches the flight duration passed in, so the flight ends on
        // the same schedule.
        owl.SetAnimTime(duration);
	}

	public void OwlSpeak()
	{
		// The owl takes the target's rotation before the speak animation, so it faces the same way
		// as owlPlace.
		owl.transform.rotation = owlPlace.rotation;
		owl.CrossFadeToAnim("creature_owl_speak3");
	}

    public void Dialog00(string bubblename)
    {
        ShowDialog(StaticData.RUL ? "Теперь тебе доступны новые миссии." : "Now you have access to new missions.", 2.5f, bubblename);
    }

    public void Dialog01(string bubblename)
    {
        ShowDialog(StaticData.RUL ? "Ты можешь приобрести их в меню миссий."  : "You can buy them in the missions-menu.", 2.5f, bubblename);
    }

	public void EndCutScene()
	{
        
	}

	// TurnToOwl gave the player to his AI; the cutscene's end, played or skipped, gives him back to the user.
	protected override void EndSettings()
	{
		MonoSingleton<PlayerController>.I.SetUserControl();
	}

	public void TurnToOwl()
	{
		Player.Info.AI.Active(true);
		// Control goes to the player's AI, which rotates toward playerLookAt. TurnBack only
		// reverses the tweens and does not hand control back.
		Player.Info.AI.SetRotateTarget(playerLookAt.transform);

		if(playerLookAt)
			playerLookAt.PlayForwrd();

		if(grandpaLookAt)
			grandpaLookAt.PlayForwrd();
	}
	public void TurnBack()
	{
		if(playerLookAt)
			playerLookAt.PlayRewers();

		if(grandpaLookAt)
			grandpaLookAt.PlayRewers();
	}

}
