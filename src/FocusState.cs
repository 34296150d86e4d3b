/// <summary>
/// Whether the application has just gained or lost focus.
/// </summary>
public enum FocusState
{
    Focus,
    UnFocus,
}
