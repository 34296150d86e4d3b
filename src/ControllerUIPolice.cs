/*
 * Keeps the police HUD (star display, crime-rate slider, busted bar and busted message) in step
 * with the ControllerMiscPolice assigned to Misc. The first instance becomes the static I; any
 * later one removes only its own component. Start subscribes to the controller's Change event and
 * to the star widget's Activity event, so Misc must be set before Start runs.
 */
using UnityEngine;


public class ControllerUIPolice : MonoBehaviour
{
    private ControllerMiscPolice misc;

    public static ControllerUIPolice I;

    [SerializeField] public UIPoliceStars Stars;                  // script that manages displaying the police star level

    [SerializeField] public UISlider Busted;                      // bar that shows the amount of time remaining until you are busted
    [SerializeField] public UISlider CrimeRate;
    [SerializeField] public GameObject BustedMessage;             // message shown once you are busted

    private void Awake()
    {
        if (I == null)
        {
            I = this;
        }
        else {
            // Only this component is destroyed, not its GameObject, so the duplicate's other
            // components stay alive.
            Object.Destroy(this);
            return;
        }
    }

    public ControllerMiscPolice Misc { get { return misc; } set { misc = value; } }

    void Start()
    {
        Stars.Activity += new ActiveEventHandler(OnActivityStars);
        misc.Change+=new System.EventHandler<PoliceMiscEventArgs>(OnChangePoliceMisc);
        Stars.SetStars(misc.Stars);
    }

    /// <summary>
    /// Stars are skipped while the widget is inactive (see OnChangePoliceMisc), so enabling it
    /// resyncs them from the controller's current star count.
    /// </summary>
    void OnActivityStars(object sender, ActiveEventArgs args)
    {
        if (args.Status == ActiveStatus.ENABLE)
        {
            Stars.SetStars(misc.Stars);
        }
    }

    /// <summary>
    /// Each change flag is handled on its own, so one event can update several widgets at once.
    /// </summary>
    void OnChangePoliceMisc(object sender, PoliceMiscEventArgs args)
    {
        if (args.ChangeLevel)
        {
            if (Stars.isActiveAndEnabled)
            {
                Stars.SetStars(args.CrimeLevel);
            }
        }

        if (args.ChangeCrimeRating)
        {
            if (CrimeRate.isActiveAndEnabled)
            {
                CrimeRate.Set(args.CurrentCrimeRating, args.MaxCrimeRatingForNextStar);
            }
        }

        if (args.ChangeBustedRating)
        {
            // Passing 1 as the maximum shows BustedRating on a scale from zero to one.
            SetBusted(args.BustedRating, 1f);
            SetBustedMessage(args.Busted);
        }
    }

    public void SetBustedMessage(bool state)
    {
        BustedMessage.SetActive(state);
    }

    public void SetBusted(float value, float max)
    {
        Busted.Set(value, max);
    }

    public void SetStars(int count)
    {
        Stars.Set(count);
    }
}
