/*
 * Serializable setting groups apply their overrides to a ParticleSystem through Set. A group whose
 * Use flag is off leaves the system unchanged.
 */
using UnityEngine;

public abstract class ParticleSettings
{
    public abstract void Set(ParticleSystem ps);
}

[System.Serializable]
public class MainParticleSettings : ParticleSettings
{
    [SerializeField]
    bool useMultiplierStartSize;
    [SerializeField]
    float multiplierStartSize = 1;
    [SerializeField]
    bool useStartColor;
    [SerializeField]
    Color startColor;

    public override void Set(ParticleSystem ps)
    {
        if (useMultiplierStartSize)
            ps.startSize *= multiplierStartSize;
        if (useStartColor)
            ps.startColor = startColor;
    }
}

[System.Serializable]
public class ShapeParticleSettings : ParticleSettings
{
    [SerializeField]
    bool UseRadiusCone;
    [SerializeField]
    float RadiusCone;

    public override void Set(ParticleSystem ps)
    {
        if (UseRadiusCone)
        {
            // The shape module is a struct that writes through to the system, so setting radius on
            // this copy takes effect.
            ParticleSystem.ShapeModule shape = ps.shape;
            shape.radius = RadiusCone;
        }
    }
}

[System.Serializable]
public class RendererParticleSettings : ParticleSettings
{
    [SerializeField]
    bool UseLengthScale;
    [SerializeField]
    float LengthScale;

    public override void Set(ParticleSystem ps)
    {
        if (UseLengthScale)
        {
            // The renderer is looked up on the particle system's own object, and the value is
            // skipped when there is none.
            ParticleSystemRenderer ren = ps.GetComponent<ParticleSystemRenderer>();
            if (ren != null)
                ren.lengthScale = LengthScale;
        }
    }
}
