/*
 * Plays the old man's greeting cutscene. It teleports the player, caches the old man's transform,
 * adds a MissionAI to the player, activates Submission and starts looping music. EndSettings
 * destroys that MissionAI and moves the old man under the second child of this object's parent.
 */
using PrilaVan;
using UnityEngine;

namespace Tutorial
{
  public class Scene5 : AbstractCutscene
  {
    [SerializeField]
    private GameObject Submission;
    [SerializeField]
    private Transform PlayerPosition;
    [SerializeField]
    private IObjectForWaypoint oldman;
    [SerializeField]
    private AudioClip m_AudioClip;

    private MissionAI m_ToDestroy;

    private Transform oldmanTf;

    protected override void EndSettings()
    {
      // Needs OnStart to have set oldmanTf, and the parent must have at least two children.
      oldmanTf.SetParent(transform.parent.GetChild(1));
      Destroy(m_ToDestroy);
    }

    protected override void OnStart()
    {
      PlayerHelper.TeleportForCutscene(PlayerPosition, true, 20f);

      oldmanTf = oldman.Get().transform;

      m_ToDestroy = MonoSingleton<PlayerController>.I.PlayerTarget.gameObject.AddComponent<MissionAI>();

      Submission.SetActive(true);

      MusicController.Play(m_AudioClip, true, true);
    }

    public void EndScene5()
    {
      
    }

    public void StartWaveAnimation()
    {
      oldmanTf.GetComponent<Animator>().SetTrigger("Hand");
    }

    public void Dialog1(string bubblename)
    {
      ShowDialog(StaticData.RUL ? "Рад, что ты выжил!" : "I'm glad you're alive!", 3f, bubblename);
    }

    public void Dialog11(string bubblename)
    {
      ShowDialog(StaticData.RUL ? "Все случилось, как я предсказывал" : "Everything happened as I foretold", 3f, bubblename);
    }
  }
}
