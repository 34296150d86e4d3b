// Stand-in for the analytics service UserAnalytics (outside code); not the real analytics SDK: messages go to Debug.Log.
using UnityEngine;

public static class UserAnalytics
{
    public static void PushMessageSent(string message)
    {
        Debug.Log("UserAnalytics: " + message);
    }
}
