/*
 * Cutscene before mission 2_6 with two 3.5-second dialogs; ending it calls PrepareToGameScene on
 * the CutsceneControl singleton.
 */
using UnityEngine;

public class PreSceneMission_2_6 : AbstractCutscene
{
    public void Dialog01(string bubblename)
    {
        ShowDialog(StaticData.RUL ? "Спасибо, что спас меня!" : "Thanks for rescue!", 3.5f, bubblename);
    }

    public void Dialog02(string bubblename)
    {
        ShowDialog(StaticData.RUL ? "Вот твоя награда.." : "Here is your reward...", 3.5f, bubblename);
    }

    public void EndCutScene()
    {
        MonoSingleton<CutsceneControl>.I.PrepareToGameScene();
    }
}
