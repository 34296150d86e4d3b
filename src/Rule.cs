/// <summary>
/// Rule of a link between walker lanes; it is kept with the lane data and read nowhere.
/// </summary>
public enum Rule
{
}
