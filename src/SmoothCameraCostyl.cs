/*
 * Turns the camera script's smoothing on when the player enters a vehicle and off when leaving.
 * Awake falls back to a FreeLookCam on this GameObject if none is assigned.
 */
using UnityEngine;


public class SmoothCameraCostyl : MonoBehaviour
{
    [SerializeField]
    private FreeLookCam camScript;


    void Awake()
    {
        if (!camScript)
            camScript = GetComponent<FreeLookCam>();
    }

    void Start()
    {
        Player.Info.GetCarControl.InVehicle += SmoothOn;
        Player.Info.GetCarControl.OutVehicle += SmoothOff;
    }

    void SmoothOff(VehicleInfo obj)
    {
        if (camScript)
            camScript.Smoothly = false;
    }

    void SmoothOn(VehicleInfo obj)
    {
        if (camScript)
            camScript.Smoothly = true;
    }
}
