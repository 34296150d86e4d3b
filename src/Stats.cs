/// <summary>
/// One stat row of a shop or house item: its label and its value scaled to 0..1 against the
/// category maximum.
/// </summary>
public class Stats
{
    public string Name;
    public float Value;
}
