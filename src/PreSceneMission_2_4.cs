/*
 * Cutscene before mission 2_4 with two dialog callbacks, each showing a line for four seconds in
 * the named bubble, with the text chosen by StaticData.RUL.
 */
using UnityEngine;

public class PreSceneMission_2_4 : AbstractCutscene
{
    [SerializeField]
    private GrandmaBrainForMission_2_4 grandmaBrain = null;

    public void Dialog01(string bubblename)
    {
        ShowDialog(StaticData.RUL ? "ФУХ! Уже думала, что помощь не придет!" : "It was close, thank you for help!", 4f, bubblename);
    }

    public void Dialog02(string bubblename)
    {
        ShowDialog(StaticData.RUL ? "Отвези меня до дома, тут недалеко, а я в долгу не останусь!" : "Now take me to my home.", 4f, bubblename);
    }
}
