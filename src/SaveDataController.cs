/*
 * Saves player data on a timer measured in unscaled time, so changes to Time.timeScale do not
 * delay it. Update calls SaveData once the deadline passes, and ResetTimer, hooked to
 * StaticData.SavePD while enabled, moves the deadline timeChangeData seconds ahead.
 */
using UnityEngine;

public class SaveDataController : MonoSingleton<SaveDataController>
{
    [SerializeField]
    private float timeChangeData = 10f;
    private float tempTime = 0;
    private static bool stop = false;

    public static bool Stop
    {
        get
        {
            return stop;
        }
        set
        {
            stop = value;
        }
    }

    protected override void Validate()
    {
        if (timeChangeData < 0)
        {
            timeChangeData = 10f;
        }
    }

    void Start()
    {
        ResetTimer();
    }


    public static void ResetTimer()
    {
        if (Can)
            I.tempTime = Time.unscaledTime + I.timeChangeData;
    }

    public static void SaveData()
    {
        // Stop only blocks saving; the timer keeps running.
        if (Stop == true)
        {
            return;
        }
        StaticData.SavePlayerData();
    }

    void OnEnable()
    {
        StaticData.SavePD += ResetTimer;
    }

    void OnDisable()
    {
        StaticData.SavePD -= ResetTimer;
    }

    void Update()
    {
        if (tempTime <= Time.unscaledTime)
        {
            SaveData();
        }
    }
}
