/*
 * Plays the cutscene with the owl dialog. It teleports the player, sets the widget color to fully
 * transparent, activates Submission and starts looping music, while Dialog1 and Dialog2 show
 * localized lines with a duration value of 4.
 */
using PrilaVan;
using UnityEngine;

namespace Tutorial
{
  public class Scene6 : AbstractCutscene
  {
    [SerializeField]
    private GameObject Submission;
    [SerializeField]
    private Transform PlayerPosition;
    [SerializeField]
    private AudioClip m_AudioClip;

    protected override void OnStart()
    {
      PlayerHelper.TeleportForCutscene(PlayerPosition, true, 20f);

      m_WidgetColor = new Color(0f, 0f, 0f, 0f);

      Submission.SetActive(true);

      MusicController.Play(m_AudioClip, true, true);
    }

    public void EndScene()
    {
      
    }

    public void Dialog1(string bubblename)
    {
      // StaticData.RUL selects the Russian text; otherwise the English line is shown.
      ShowDialog(StaticData.RUL ?
        "Я и моя сова поможем тебе во всем разобраться..." : "I and my owl will help you to figure everything out...", 4f, bubblename);
    }

    public void Dialog2(string bubblename)
    {
      ShowDialog(StaticData.RUL ?
        "...Но для начала возьми себе нормальную пушку" : "...But first you need to get a real gun", 4f, bubblename);
    }
  }
}
