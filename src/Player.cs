/*
 * Keeps static references to the player: Info is the CharacterInfo on this object, and
 * CurrentObjectPlayerControl is the transform being controlled. That transform switches to the
 * vehicle's on entering a vehicle and back on leaving. Enabling or disabling the object raises
 * Active.
 */
using UnityEngine;
using System;

public class Player : MonoBehaviour
{
    public static event Action<bool> Active;

    public static CharacterInfo Info;

    public static Transform CurrentObjectPlayerControl;

    public static Vector3 CurrentPosition
    {
        get
        {
            return CurrentObjectPlayerControl.position;
        }
    }

    private Transform curParent;

    void Awake()
    {
        Info = GetComponent<CharacterInfo>();

        CurrentObjectPlayerControl = Info.TF;

        if (CurrentObjectPlayerControl == null)
            CurrentObjectPlayerControl = Info.transform;

        // The parent captured here lets OnExitVehicle re-parent the character after it leaves a
        // vehicle.
        curParent = CurrentObjectPlayerControl.parent;
    }

    void OnEnable()
    {
        if (Active != null)
        {
            Active(true);
        }
    }

    void OnDisable()
    {
        if (Active != null)
        {
            Active(false);
        }
    }

    void Start()
    {
        if (Info.GetCarControl != null)
        {
            Info.GetCarControl.InVehicle += OnSeatVehicle;
            Info.GetCarControl.OutVehicle += OnExitVehicle;
        }
    }

    void OnDestroy()
    {
        // Clears all subscribers of the static event when this object is destroyed.
        Active = null;
    }

    private void OnSeatVehicle(VehicleInfo sender)
    {
        if (sender != null)
        {
            CurrentObjectPlayerControl = sender.TF;
        }
    }

    private void OnExitVehicle(VehicleInfo sender)
    {
        CurrentObjectPlayerControl = Info.TF;

        Info.TF.SetParent(curParent);
    }
}
