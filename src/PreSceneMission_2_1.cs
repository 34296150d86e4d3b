/*
 * Cutscene before mission 2_1. On start it copies the serialized analytics ID into m_InnerID,
 * plays the music clip and clears m_PrepareOrStart; at the end it stops the music. Public
 * callbacks send an owl to owlPlace, turn it and switch its animations. The DialogNN methods show
 * timed lines in named bubbles, picking the text by StaticData.RUL.
 */
using UnityEngine;

public class PreSceneMission_2_1 : AbstractCutscene
{    
    [SerializeField]private AudioClip m_AudioClip;
    [SerializeField]private Tutorial.OwlInCutScene owl = null;
    [SerializeField]private Transform owlPlace = null;
    [SerializeField]private string m_AdditionalIDForAnalytic = null;
    
    protected override void OnStart()
    {
        // m_InnerID takes whatever the Inspector holds, so it stays null when the field is left
        // unset.
        m_InnerID = m_AdditionalIDForAnalytic;
        MusicController.Play(m_AudioClip, true, true);
        m_PrepareOrStart = false;
    }
    
    protected override void EndSettings()
    {
        MusicController.Stop(true);
    }

    /// <summary>
    /// The owl is sent toward owlPlace and made to look at it, and duration is handed to
    /// SetAnimTime.
    /// </summary>
    public void OwlIncoming(float duration)
    {
        owl.Fly(owlPlace);
        owl.SetLookTarget(owlPlace);
        owl.SetAnimTime(duration);
    }

    public void OwlSpeak()
    {
        // The owl is snapped to owlPlace's rotation before speaking, so it faces the same way
        // wherever the flight left it.
        owl.transform.rotation = owlPlace.rotation;
        owl.CrossFadeToAnim("creature_owl_speak3");
    }

    public void OwlHold()
    {
        owl.CrossFadeToAnim("creature_owl_hold");
    }


    #region DIALOGS

    /// <summary>
    /// All six dialogs follow one pattern: 2.8 seconds, with the first string when StaticData.RUL
    /// is true and otherwise the English one.
    /// </summary>
    public void Dialog00(string bubblename)
    {
        ShowDialog(StaticData.RUL ? "Беда! Беда! На бабулю напали!" : "We have a trouble! Grandma is under attack!", 2.8f, bubblename);
    }

    public void Dialog01(string bubblename)
    {
        ShowDialog(StaticData.RUL ? "Нужна твоя помощь!" : "We need your help!", 2.8f, bubblename);
    }

    public void Dialog02(string bubblename)
    {
        ShowDialog(StaticData.RUL ? "Бабуля очень важна для нашего общего дела!" : "She's very important for our common business!", 2.8f, bubblename);
    }

    public void Dialog03(string bubblename)
    {
        ShowDialog(StaticData.RUL ? "Хорошо, я ей помогу." : "Okay, I'll help her.", 2.8f, bubblename);
    }

    public void Dialog04(string bubblename)
    {
        ShowDialog(StaticData.RUL ? "Не забудь запастись патронами." : "Don't forget to buy ammo.", 2.8f, bubblename);
    }

    public void Dialog05(string bubblename)
    {
        ShowDialog(StaticData.RUL ? "Где их купить найдешь на карте." : "You can find weapon-shops on the minimap.", 2.8f, bubblename);
    }

    #endregion

    public void EndCutScene()
    {
    }
}
