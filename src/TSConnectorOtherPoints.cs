/*
 * Serializable record of a lane, a connector and a point index, each defaulting to INT.iMinus1 and
 * written to XML as a1, a2 and a3.
 */
using System.Xml.Serialization;

[System.Serializable]
public class TSConnectorOtherPoints
{
    [XmlElement("a1")]
    public int lane = INT.iMinus1;

    [XmlElement("a2")]
    public int connector = INT.iMinus1;

    [XmlElement("a3")]
    public int pointIndex = INT.iMinus1;
}
