/*
 * Cutscene after mission 2_6 with two 3.5-second dialogs chosen by StaticData.RUL. Its end
 * teleports the player to teleportOut, calls BlackScreen.StaticHide and unparents the object that
 * motoSpawner returns.
 */
using UnityEngine;

public class PostSceneMission_2_6 : AbstractCutscene
{
    [SerializeField]private Transform teleportOut;
    [SerializeField]private PrilaVan.IObjectForWaypoint motoSpawner;
    protected override void OnStart()
    {
        m_PrepareOrStart = false;
    }

    protected override void EndSettings()
    {
        // Passing false makes Teleport call GetOutOfVehicle before moving the player.
        SimplePlayerTeleport.Teleport(teleportOut, false);
        BlackScreen.StaticHide(3f, null, true);
        motoSpawner.Get().transform.parent = null;
    }

    public void Dialog03(string bubblename)
    {
        // StaticData.RUL picks the first string, otherwise the English one is used.
        ShowDialog(StaticData.RUL ? "Я буду очень рада, если ты будешь мне помогать." : "I would be grateful if help me again", 3.5f, bubblename);
    }

    public void Dialog04(string bubblename)
    {
        ShowDialog(StaticData.RUL ? "Я часто выхожу в город и мне нужна защита" : "I often go to the city and I need protection.", 3.5f, bubblename);
    }

    public void EndCutScene()
    {
    }

}
