/*
 * Feeds the player's driving input into the vehicle they are in. Entering and leaving events set
 * or clear the current controller link. Each Update reads the controller's output data, fills in
 * gas, steer and brake from touch buttons or keyboard axes, and writes it back. Touch steering
 * ramps gradually, and losing focus or pausing clears held buttons.
 */
using UnityEngine;

public class VehicleControlMediator : MonoBehaviour
{
    public static VehicleControlMediator I;

    ILinkToController<CarInputOutputData> currCar;
    CarInputOutputData currCarData;

    public bool TouchControl = true;
    /// <summary>
    /// Rate per second at which touch steering ramps toward full lock.
    /// </summary>
    float speed = 1.5f;
    float currLeft = 0f;
    float currRight = 0f;
    bool isLeft = false;
    bool isRight = false;
    bool isForward = false;
    bool isBack = false;

    void Start()
    {
        TouchControl = true;
        I = this;
        MonoSingleton<UIGamePanel>.I.ButtonsCarControl.Callback += OnControlButtons;
    }

    void OnEnable()
    {
        MonoSingleton<PlayerController>.I.VehicleControl.InVeh += OnInCar;
        MonoSingleton<PlayerController>.I.VehicleControl.OutVeh += OnOutCar;
    }

    void OnDisable()
    {
        MonoSingleton<PlayerController>.I.VehicleControl.InVeh -= OnInCar;
        MonoSingleton<PlayerController>.I.VehicleControl.OutVeh -= OnOutCar;
    }

    void Update()
    {
        if (currCar == null)
            return;

        currCarData = currCar.GetOutput();

        float brakeInput = 0;

        float x, z;
        if (TouchControl)
        {
            // Holding right at speed 1.5 reaches full steer after about 0.67 s, and releasing
            // ramps it back down, so x stays between -1 and 1.
            float step = TimeManager.TimeDeltaTime * speed;
            currRight = Mathf.Clamp01(currRight + (isRight ? step : -step));
            currLeft = Mathf.Clamp01(currLeft + (isLeft ? step : -step));
            z = (isForward ? 1f : 0f) - (isBack ? 1f : 0f);
            x = currRight - currLeft;
        }
        else
        {
            z = Input.GetAxis("Vertical");
            x = Input.GetAxis("Horizontal");
        }

        // Pushing against the current gear direction also brakes, e.g. z = -1 in a forward gear
        // gives brakeInput 1 while gasInput stays -1.
        if (currCarData.reverseGear)
        {
            if (z > 0)
            { // if we're trying to go forward
                brakeInput = z;
            }
        }
        else
        {
            // otherwise if we're trying to accelerate backwards
            if (z < 0)
            {
                brakeInput = -z;
            }
        }

        currCarData.gasInput = z;
        currCarData.steerInput = x;
        currCarData.brakeInput = brakeInput;

        currCar.SetInput(currCarData);
    }

    void LossControlGame()
    {
        if (TouchControl)
        {
            // Resets held touch buttons and steering ramps so no input stays active after focus
            // returns.
            isLeft = isRight = isForward = isBack = false;
            currRight = currLeft = 0f;
        }
    }

    void OnApplicationFocus(bool focusStatus)
    {
        if (!focusStatus)
        {
            LossControlGame();
        }
    }

    void OnApplicationPause(bool pauseStatus)
    {
        if (pauseStatus)
        {
            LossControlGame();
        }
    }

    void OnInCar(VehicleInfo sender)
    {
       
        currCar = sender.GO.GetComponent<GroundVehicle>().linkToController;
        currCarData = currCar.GetOutput();
    }

    void OnOutCar(VehicleInfo sender)
    {
        currCar = null;
    }

    public void OnControlButtons(int id, bool state)
    {
        // Button ids 0 to 3 map to forward, back, left and right; any other id is ignored.
        switch (id)
        {
            case 0:
                isForward = state;
                break;
            case 1:
                isBack = state;
                break;
            case 2:
                isLeft = state;
                break;
            case 3:
                isRight = state;
                break;
        }
    }
}
