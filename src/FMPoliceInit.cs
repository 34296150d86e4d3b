using PrilaVan;
using UnityEngine;

public class FMPoliceInit : MonoBehaviour {
    /// <summary>
    /// Wires the police components under this object. It finds a ControllerMiscPolice, including
    /// inactive ones; if none exists it returns and keeps itself. Otherwise it gives every active
    /// police and traffic controller the player transform and that controller, passes the
    /// controller to the UI, events and sound handlers, and then removes itself. Because this runs
    /// in Awake, PoliceCntrl and Misc are set before those components read them in Start.
    /// </summary>
    private void Awake()
    {
        var cntrl = GetComponentInChildren<ControllerMiscPolice>(true);
        if (cntrl == null) return;
        var controllers=GetComponentsInChildren<FMPoliceController>(false);
        var trafficController = GetComponentsInChildren<FMPoliceTraffic>(false);
        for (int i = 0; i < controllers.Length; i++)
        {
            controllers[i].MainTarget = Player.Info.TF;
            controllers[i].PoliceCntrl = cntrl;
        }
        for (int i=0; i<trafficController .Length ; i++)
        {
            trafficController[i].MainTarget = Player.Info.TF;
            trafficController[i].PoliceCntrl = cntrl;
        }
        var contUI =GetComponentInChildren<ControllerUIPolice>(false);
        var evt=GetComponentInChildren<EventsHandlerPolice>(false);
        var sound = GetComponentInChildren<SoundPolice>(false);
        if (sound != null)
        {
            sound.Misc = cntrl;
        }

        if (contUI != null)
        {
            contUI.Misc = cntrl;
        }

        if (evt != null)
        {
            evt.Misc = cntrl;
        }

        Object.Destroy(this);
    }
}
