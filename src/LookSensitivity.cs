/*
 * Holds the look and attack-look sensitivities as static FloatValue references and persists each
 * X/Y pair as JSON. Init registers two save records with StaticData, one for each pair. Each
 * record has a load callback that stores the FloatValue references and applies any saved values,
 * and a save callback that serializes the current values. The static properties and getters read
 * these fields, so they depend on the load callbacks having run.
 */
using UnityEngine;

public class LookSensitivity
{
    /// <summary>
    /// JSON shape for one saved X/Y pair, used by JsonUtility for both records.
    /// </summary>
    private struct Sensitivity
    {
        public float X;
        public float Y;

        public Sensitivity(float x, float y)
        {
            X = x;
            Y = y;
        }
    }

    /// <summary>
    /// Keys of the two save records.
    /// </summary>
    const string LOOK_NAME        = "SLook";
    const string LOOK_ATTACK_NAME = "SLookAttack";

    private static FloatValue _lookX;
    private static FloatValue _lookY;

    private static FloatValue _lookAttackX;
    private static FloatValue _lookAttackY;

    public static float LookX
    {
       get { return _lookX.Value;  }
       set { _lookX.Set(value); }
    }

    public static float LookY
    {
       get { return _lookY.Value;  }
       set { _lookY.Set(value); }
    }

    public static float LookAttackX
    {
       get { return _lookAttackX.Value;  }
       set { _lookAttackX.Set(value); }
    }

    public static float LookAttackY
    {
       get { return _lookAttackY.Value;  }
       set { _lookAttackY.Set(value); }
    }

    /// <summary>
    /// The FloatValue references are captured by the lambdas and assigned to the static fields only
    /// when a load callback runs, not when Init itself returns.
    /// </summary>
    public static void Init(FloatValue lookX, FloatValue lookY, FloatValue lookAttackX, FloatValue lookAttackY)
    {
        StaticData.AddSaveRecord
        (
            LOOK_NAME,
            (arg) =>
            {
                _lookX = lookX;
                _lookY = lookY;
                // An empty or null saved string keeps the FloatValue's current values and only
                // binds the references.
                if (!string.IsNullOrEmpty(arg))
                {
                    Sensitivity sens = JsonUtility.FromJson<Sensitivity>(arg);
                    _lookX.Set(sens.X);
                    _lookY.Set(sens.Y);
                }
        },
            () =>
        {
                // Saving writes the live values, so changes made through the setters are what gets
                // persisted.
                return JsonUtility.ToJson(new Sensitivity(_lookX.Value, _lookY.Value));
        },
            false
        );
        StaticData.AddSaveRecord
        (
            LOOK_ATTACK_NAME,
            (arg) =>
            {
                _lookAttackX = lookAttackX;
                _lookAttackY = lookAttackY;
                if (!string.IsNullOrEmpty(arg))
                {
                    Sensitivity sens = JsonUtility.FromJson<Sensitivity>(arg);
                    _lookAttackX.Set(sens.X);
                    _lookAttackY.Set(sens.Y);
                }
            },
            () =>
            {
                return JsonUtility.ToJson(new Sensitivity(_lookAttackX.Value, _lookAttackY.Value));
            },
            false
        );
    }

    public static void GetLookInfo(out FloatValue lkX, out FloatValue lkY)
    {
        lkX = _lookX;
        lkY = _lookY;
    }

    public static void GetLookAttackInfo(out FloatValue lkAtckX, out FloatValue lkAtckY)
    {
        lkAtckX = _lookAttackX;
        lkAtckY = _lookAttackY;
    }

    public static void SetLookInfo(float x, float y)
    {
        LookX = x;
        LookY = y;
    }

    public static void SetLookAttackInfo(float x, float y)
    {
        LookAttackX = x;
        LookAttackY = y;
    }
}
