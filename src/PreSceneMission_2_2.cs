/*
 * Cutscene before mission 2_2 in which the player's hands rise and an owl flies to owlPlace,
 * talks, freezes and then flies to owlSpace. OnStart hides the hands and caches the owl's
 * Animator. OwlShows stores that Animator's speed two seconds later and sets it to zero;
 * OwlFlyToSpaaaaaaace writes the stored value back. OwlShows must therefore run before
 * OwlFlyToSpaaaaaaace, otherwise the speed written back is the field default of zero.
 */
using PrilaVan;
using System.Collections;
using UnityEngine;

public class PreSceneMission_2_2 : AbstractCutscene
{
    [SerializeField]private Animator handsAnim = null;

    [SerializeField]private Tutorial.OwlInCutScene owl;

    [SerializeField]private Transform owlPlace = null;
    [SerializeField]private Transform owlSpace = null;

    private float animSpeedTemp;
    private Animator owlAnim;

    protected override void OnStart()
    {
        // The hands start hidden; HandUpAndStartOwl shows them again.
        handsAnim.gameObject.SetActive(false);
        owl.CrossFadeToHold();
        owlAnim = owl.GetComponent<Animator>();
    }

    public void EndCutScene()
    {
    }

    #region DIALOGS

    public void Dialog01(string bubblename)
    {
        ShowDialog(StaticData.RUL ? "Ты можешь взорвать заграждение!" : "You can blow up this obstacle!", 4f, bubblename);
    }

    public void Dialog02(string bubblename)
    {
        ShowDialog(StaticData.RUL ? "Просто стреляй по тем бочкам!" : "Just shoot those barrels!", 4f, bubblename);
    }

    public void Dialog03(string bubblename)
    {
        ShowDialog(StaticData.RUL ? "Ну ОК." : "Fine there.", 1.5f, bubblename);
    }
    #endregion

    #region Spell_Shoot

    public void HandUpAndStartOwl(float owlFlyTime)
    {
        handsAnim.gameObject.SetActive(true);
        // A crossfade time of 0 switches to the hand-up state at once.
        handsAnim.CrossFade("u_forOwl1_hand_up", 0f);
        owl.Fly(owlPlace);
        owl.SetLookTarget(owlPlace);
        owl.SetAnimTime(owlFlyTime);
    }

    /// <summary>
    /// This coroutine overload is started only by OwlShows. The parameterless CoolDownOwl is a
    /// separate callback and leaves the Animator speed alone.
    /// </summary>
    IEnumerator CoolDownOwl(float delay)
    {
        yield return new WaitForSeconds(delay);

        animSpeedTemp = owlAnim.speed;
        owlAnim.speed = 0;
    }

    public void CoolDownOwl()
    {
        owl.CrossFadeToHold();
        owl.FlyFast(owlPlace);
    }

    public void OwlSpeak()
    {
        owl.CrossFadeToAnim("creature_owl_speak3");
    }

    public void OwlShows()
    {
        owl.CrossFadeToAnim("creature_owl_speak2");
        StartCoroutine(CoolDownOwl(2f));
    }

    public void OwlFlyToSpaaaaaaace()
    {
        owlAnim.speed = animSpeedTemp;
        owl.Fly(owlSpace);
        owl.SetLookTarget(owlSpace);
        // The flight to owlSpace uses a fixed anim time of 5.
        owl.SetAnimTime(5f);
    }

    #endregion
}
