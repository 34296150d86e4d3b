namespace TrafficLightSpace
{
    /// <summary>
    /// Phase of a traffic light; the value is the colour index written to the light's material.
    /// </summary>
    public enum TrafficLightType
    {
        Green,
        Yellow,
        Red,
        NoLights,
    }
}
