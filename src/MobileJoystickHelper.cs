/// <summary>
/// Shows and hides the movement joystick from anywhere; does nothing while there is none.
/// IsTouch is true while a finger steers it.
/// </summary>
public static class MobileJoystickHelper
{
    public static bool IsTouch
    {
        get { return MobileJoystick.Can && MobileJoystick.I.IsJoyStick; }
    }

    public static void Show()
    {
        if (MobileJoystick.Can)
        {
            MobileJoystick.I.Show();
        }
    }

    public static void Hide()
    {
        if (MobileJoystick.Can)
        {
            MobileJoystick.I.Hide();
        }
    }
}
