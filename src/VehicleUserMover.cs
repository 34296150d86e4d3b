/*
 * Connects the player character's car control to the UI car button, the camera and the vehicle's
 * AI. SetCharacter subscribes to the character's enter, exit and set-vehicle events and starts
 * vehicle detection. The car button either leaves the current vehicle or tries to seat the player.
 * Entering turns off the vehicle's navigation and traffic AI, hands it to the player and moves the
 * camera. Leaving returns the vehicle to an empty, AI-controlled state, clears the stored vehicle
 * and resumes detection. Each change is re-raised through the public events.
 */
using System;
using UnityEngine;
public class VehicleUserMover
{
    public event Action<VehicleInfo> InVeh;

    public event Action<VehicleInfo> OutVeh;

    public event Action<VehicleInfo> SetVeh;

    public event Action<bool> SetVehIcon;

    public event Action<bool> ActivityVehicle;

    private bool isPlayerControlled;

    private VehicleInfo veh;

    private CharacterInfo character;

    /// <summary>
    /// Each call attaches the button handler again; SetCharacter alone switches characters.
    /// </summary>
    public void Init(CharacterInfo newChar)
    {
        UserInterfaceCallback.ClickButtonCar += OnClickButtonCar;
        SetCharacter(newChar);
    }
    public void VehicleIconSetActive(bool state)
    {
        if (SetVehIcon != null)
            SetVehIcon(state);
    }

    public void DetectVehicle(bool state)
    {
        if (state)
        {
            character.GetCarControl.BeginDetectVehicle();
        }
        else
        {
            character.GetCarControl.DisableDetect();
        }
    }

    public void ForceSeatInVehicle(VehicleInfo newVeh)
    {
        if (newVeh == null)
            return;

        character.GetCarControl.ForceSeatInVehicle(newVeh);
    }

    public void GetOutOfVehicle()
    {
        character.GetCarControl.GetOutOfVehicle(MotoVisualRemove.Standart); //если мотоцикл то пускай подумает
    }

    public void ForceGetOutOfVehicle(bool force = false)
    {
        character.GetCarControl.GetOutOfVehicle(MotoVisualRemove.Force, force);
    }

    /// <summary>
    /// A null argument is ignored. The old character's detection is stopped and its handlers are
    /// removed before the new character is subscribed and starts detecting.
    /// </summary>
    public void SetCharacter(CharacterInfo newChar)
    {
        if (newChar == null)
            return;

        if (character != null)
        { //Если нужно отписаться
            character.GetCarControl.DisableDetect();
            character.GetCarControl.InVehicle -= OnInCar;
            character.GetCarControl.OutVehicle -= OnOutVeh;
            character.GetCarControl.SetVehicle -= OnSetCar;
        }

        character = newChar;
        character.GetCarControl.InVehicle += OnInCar;
        character.GetCarControl.OutVehicle += OnOutVeh;
        character.GetCarControl.SetVehicle += OnSetCar;
        character.GetCarControl.BeginDetectVehicle();
    }

    public bool IsPlayerControlled()
    {
        return isPlayerControlled;
    }

    /// <summary>
    /// Вернет null если игрок не сидит за рулем
    /// </summary>
    public VehicleInfo GetVehicle()
    {
        return veh;
    }

    public bool IsPlayerVehicle(VehicleInfo targVeh)
    {
        if (targVeh == null)
            return false;

        return targVeh == veh;
    }

    public bool IsPlayerVehicle(GameObject targVeh)
    {
        VehicleInfo v = (targVeh == null) ? (null) : (targVeh.GetComponent<VehicleInfo>());
        return IsPlayerVehicle(v);
    }

    private void OnBrakeSeat()
    {
        if (MobileJoystick.I != null)
            MobileJoystick.I.JoystickLaunched -= character.GetCarControl.StopSeatInVehicle;

        character.GetCarControl.BrakeSeat -= OnBrakeSeat;

        character.AI.Active(false);

        character.GetCarControl.BeginDetectVehicle();
    }

    /// <summary>
    /// While a seat attempt runs, launching the joystick calls StopSeatInVehicle. OnBrakeSeat
    /// removes that link and itself, turns the character's AI off and restarts detection.
    /// </summary>
    private void OnSeatInVehicle()
    {
        if (MobileJoystick.I != null)
            MobileJoystick.I.JoystickLaunched += character.GetCarControl.StopSeatInVehicle;

        character.GetCarControl.BrakeSeat += OnBrakeSeat;
    }

    private void SetCarAsEmpty()
    { //Поставить машину в состоянии неуправляемая (пустая)
        veh.GO.tag = "Wreck";
        veh.GO.layer = 28;

        GroundVehicle gv = veh.GetComponent<GroundVehicle>();
        gv.linkToController.ResetInput();
        gv.linkToController.SetAIController(true);
        gv.linkToController.Reset1(false);
    }

    private void SetDriverPlayer()
    {
        veh.GO.tag = "Player";
        veh.GO.layer = 28;

        GroundVehicle gv = veh.GetComponent<GroundVehicle>();
        gv.linkToController.Reset1(true);
        gv.linkToController.SetAIController(false);
    }

    private void OnSetCar(VehicleInfo newVeh)
    {
        if (SetVeh != null)
            SetVeh(newVeh);
    }

    private void OnInCar(VehicleInfo newVeh)
    {
        veh = newVeh;

        // The vehicle must be a GroundVehicle, since the following lines use gv directly.
        GroundVehicle gv = veh as GroundVehicle;
        gv.Navigation.UnreserveAll(true);
        gv.Navigation.enabled = false;
        gv.AI.SetMode(TSTrafficAI.AIMode.None);
        gv.AI.enabled = false;

        SetDriverPlayer();
        isPlayerControlled = true;

        // The camera offset starts from the vehicle's size. For a motorcycle it is raised by 1 and
        // z is set to -2, so a size of (1, 1.2, 2) gives (1, 2.2, -2).
        Vector3 newRecoil = gv.DetailsVehicle.SizeVeh;

        if (gv.VehicleType == CategoryVehicle.MOTORCYCLE)
        { //Если мотоциклу - корректировать значения
            newRecoil.y += 1.0f;
            newRecoil.z = -2.0f;
        }

        FreeLookCam.I.PositionCameraToCar(newRecoil);
        FreeLookCam.I.Smoothly = true;


        if (InVeh != null)
            InVeh(veh);

        if (ActivityVehicle != null)
            ActivityVehicle(true);
    }

    private void OnOutVeh(VehicleInfo newVeh)
    {
        // veh is set to the leaving vehicle only so SetCarAsEmpty can use it, then cleared so
        // GetVehicle returns null.
        veh = newVeh;

        GroundVehicle gv = veh as GroundVehicle;

        SetCarAsEmpty();

        veh = null;

        gv.AI.enabled = false;
        gv.Navigation.enabled = false;
        newVeh.RB.velocity = TransUtil.V3Zero; // Непомогает, запрещать столкновения с игроком

        isPlayerControlled = false;
        character.GetCarControl.BeginDetectVehicle();

        FreeLookCam.I.Smoothly = false;


        if (OutVeh != null) // Эвент что вышел из машинки
            OutVeh(newVeh);

        if (ActivityVehicle != null)
            ActivityVehicle(false);
    }

    /// <summary>
    /// Leaving is allowed even during touch input. Seating is skipped while
    /// MobileJoystickHelper.IsTouch is true, and the joystick-break link is set only when
    /// SeatInVehicle returns true.
    /// </summary>
    private void OnClickButtonCar()
    {
        if (character.GetCarControl.CharInVehicle)
        { //Сижу в машине
            character.GetCarControl.GetOutOfVehicle(MotoVisualRemove.Standart); //если мотоцикл то пускай подумает
        }
        else
        {
            if (MobileJoystickHelper.IsTouch) return;
            if (character.GetCarControl.SeatInVehicle())
            {
                OnSeatInVehicle();
            }
        }
    }
}
