using System;
using UnityEngine;

/// <summary>
/// A value kept between Min and Max by Set (health, armour, look sensitivity). Reads as its Value
/// where a float is expected.
/// </summary>
[Serializable]
public class FloatValue
{
    public float Value;
    public float Min;
    public float Max;

    /// <summary>
    /// Stores value clamped to Min..Max.
    /// </summary>
    public void Set(float value)
    {
        Value = Mathf.Clamp(value, Min, Max);
    }

    public bool IsMax
    {
        get { return Value >= Max; }
    }

    /// <summary>
    /// Value / Max, or 0 when Max is 0.
    /// </summary>
    public float RatioValueMax
    {
        get { return Max != 0f ? Value / Max : 0f; }
    }

    /// <summary>
    /// Position of Value between Min (0) and Max (1); 0 when the range is empty.
    /// </summary>
    public float Normalize()
    {
        return Max > Min ? (Value - Min) / (Max - Min) : 0f;
    }

    public static implicit operator float(FloatValue value)
    {
        return value.Value;
    }
}
