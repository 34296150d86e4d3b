/*
 * Keeps a registry of ICameraManageable cameras keyed by ID, where the ID is compared with a
 * CameraType cast to int. Registrations made before the singleton exists are queued in a static
 * list and flushed in OnAwake. It listens to AbstractCamera.Change: an Active event turns off all
 * other IDs, records the camera as current and raises Change. The Mode property switches
 * MainCamera between handle and car modes, and Start links it to the player's vehicle activity.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Rendering;
using System;

public class CameraSwitcher : MonoSingleton<CameraSwitcher>
{
    #region Fields

    public event Action<CameraSwitcher, Args> Change;
    public Action<CameraMode> ChangeMode;

    public FreeLookCam MainCamera;

    [SerializeField]
    private CameraType m_DefaultCamera;

    /// <summary>
    /// Static so that cameras calling RegistryStatic before the instance exists are kept until
    /// OnAwake.
    /// </summary>
    private static List<ICameraManageable> m_DeferredRegstry = new List<ICameraManageable>(5);

    private ICameraManageable m_CurrentActive;
    /// <summary>
    /// Returned when a lookup finds nothing; each of its members except Pivot logs an error, so a
    /// miss shows up in the log rather than as a null.
    /// </summary>
    private ICameraManageable m_Empty = new EmptyCam();
    private Args m_Args = new Args();
    private List<ICameraManageable> m_Cams = new List<ICameraManageable>(5);

    private CameraMode _mode;
    #endregion

    public ICameraManageable GetCurrentActiveCamera()
    {
        // Before any camera has been activated, the default type is looked up instead.
        return m_CurrentActive == null ? GetCamera(m_DefaultCamera) : m_CurrentActive;
    }

    public ICameraManageable GetCamera(CameraType type)
    {
        int ID = (int) type;
        // Returns the last registered camera with a matching ID, or m_Empty (ID -1) when there is
        // none.
        for (int i = m_Cams.Count - 1; i >= 0; i--)
        {
            if ( ID == m_Cams[i].ID )
                return m_Cams[i];
        }

        return m_Empty;
    }

    public CameraMode Mode
    {
        get { return _mode; }
        set
        {
            // Setting the current mode again does nothing and does not raise ChangeMode.
            if (_mode == value)
                return;

            bool isCorrectMode = true;

            switch (value)
            {
                case CameraMode.THIRD_PERSON:
                    SetThirdPersonCam();    
                    break;

                case CameraMode.CAR_MODE:
                    SetCarCam();
                    break;

                // NONE changes no camera, but it is still stored and reported.
                case CameraMode.NONE:
                    break;

                // Unlisted values leave _mode unchanged and raise nothing.
                default:
                    isCorrectMode = false;
                    break;
            }

            if (isCorrectMode)
            {
                _mode = value;
                ChangeMode?.Invoke(_mode);
            }
        }
    }

    #region Registry

    void OnRegistry(ICameraManageable camera)
    {
        int ID = camera.ID;
        // A second camera with an ID already present is not added; the existing entry is turned on
        // instead, so this path keeps IDs unique.
        for (int i = m_Cams.Count - 1; i >= 0; i--)
        {
            if ( ID == m_Cams[i].ID )
            {
                m_Cams[i].TurnOn();
                return;
            }
        }

        m_Cams.Add(camera);
    }

    void OnUnregistry(ICameraManageable camera)
    {
        m_Cams.Remove(camera);
        camera.TurnOff();

        // Unless the removed camera was the default, the default one is turned back on.
        int defaultID = (int) m_DefaultCamera;
        if (defaultID != camera.ID)
        {
            for (int i = m_Cams.Count - 1; i >= 0; i--)
            {
                if ( defaultID == m_Cams[i].ID )
                {
                    m_Cams[i].TurnOn();
                    break;
                }
            }
        }
    }

    void CallChange()
    {
        if (Change != null)
        {
            Change(this, m_Args);
        }
    }

    #endregion

    #region EventAgregator

    void OnActive(ICameraManageable camera)
    {
        int ID = camera.ID;
        for (int i = m_Cams.Count - 1; i >= 0; i--)
        {
            if ( ID != m_Cams[i].ID )
                m_Cams[i].TurnOff();
        }

        m_CurrentActive = camera;
        // The flag is true only while Change runs, so listeners can tell an active-camera switch
        // apart from other changes.
        m_Args.ChangeCurrentActiveCamera = true;
        CallChange();
        m_Args.ChangeCurrentActiveCamera = false;
    }

    void OnDeactive(ICameraManageable camera)
    {

    }

    void OnChange(ICameraManageable camera, AbstractCamera.Args args)
    {
        // Unregistration and state are checked separately, so one event can both remove a camera
        // and activate or deactivate it.
        if (args.Registry == (int)AbstractCamera.ArgsRegistry.Unregistered)
        {
            OnUnregistry(camera);
        }

        if (args.State == (int)AbstractCamera.ArgsState.Active)
        {
            OnActive(camera);
        }
        else
        if (args.State == (int)AbstractCamera.ArgsState.Deactive)
        {
            OnDeactive(camera);
        }
    }
    #endregion

    public void Registry(ICameraManageable camera, bool state)
    {
        if (state)
            OnRegistry(camera);
        else
            OnUnregistry(camera);
    }

    public static void RegistryStatic(ICameraManageable camera)
    {
        // While Can is false the camera is queued and registered later in OnAwake.
        if(Can)
            m_I.Registry(camera, true);
        else
            m_DeferredRegstry.Add(camera);
    }

    protected override void OnAwake()
    {
        AbstractCamera.Change += OnChange;
        // The queue is flushed and then cleared, so no camera is registered twice.
        for (int i = m_DeferredRegstry.Count-1; i >= 0; i--)
            Registry(m_DeferredRegstry[i], true);
        m_DeferredRegstry.Clear();
    }

    void Start()
    {
        // Turns off front-to-back distance sorting of opaque objects on the main camera.
        MainCamera.Camera.opaqueSortMode = OpaqueSortMode.NoDistanceSort;
        Mode = CameraMode.THIRD_PERSON;

        // Entering a vehicle switches to CAR_MODE, and leaving switches back to THIRD_PERSON.
        PlayerController.I.VehicleControl.ActivityVehicle += OnActivityCar;
    }

    protected override void Destroy()
    {
        AbstractCamera.Change -= OnChange;
        AbstractCamera.ClearChange();
    }

    void OnActivityCar(bool status)
    {
        Mode = status ? CameraMode.CAR_MODE : CameraMode.THIRD_PERSON;
    }

    void SetThirdPersonCam()
    {
        MainCamera.SetMode(CameraState.HANDLE);
    }

    void SetCarCam()
    {
        MainCamera.SetMode(CameraState.AUTO_CAR);
    }

    public struct Args
    {
        public bool ChangeCurrentActiveCamera;
    }

	class EmptyCam : ICameraManageable
	{
        Camera ICameraManageable.Camera { 
            get { 
                Debug.LogError("Camera Nothing"); 
                return Camera.main;
            } 
        }

        int ICameraManageable.ID { 
            get { 
                Debug.LogError("ID Nothing"); 
                return -1;
            } 
        }

        void ICameraManageable.TurnOff() => Debug.LogError("TurnOff Nothing");
        void ICameraManageable.TurnOn() => Debug.LogError("TurnOn Nothing");
        Transform ICameraManageable.Pivot => Camera.main.transform;
	}
}
