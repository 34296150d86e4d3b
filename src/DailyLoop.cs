/*
 * Holds a static main loop ID. Every setter call, even with an unchanged value, passes the new
 * value to OnChangeMainLoop when a handler is attached.
 */
using System;

public class DailyLoop
{
    public const string DefaultMainLoopID = "MainLoop01";
    static string mainLoopID;
    public static string MainLoopID
    {
        get { return mainLoopID; }
        set
        {
            mainLoopID = value;
            if (OnChangeMainLoop != null)
                OnChangeMainLoop(mainLoopID);
        }
    }

    static string innerLoopID; //In Loop

    public static Action<string> OnChangeMainLoop;
}
