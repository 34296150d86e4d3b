/*
 * Builds error text in one shared StringBuilder and, when asked, hands it to
 * UserAnalytics.PushMessageSent. Each public method appends a message starting with "ERROR " and
 * the type, then calls SendMessage, which empties the builder whether or not it sent.
 */
using System;
using System.Text;
using UnityEngine;

public static class EditorDebugError
{
    private static StringBuilder sb;

    private static void SendMessage(bool send)
    {
        if (send)
        {
            UserAnalytics.PushMessageSent(sb.ToString());
        }
        // Cleared even when nothing is sent, so the next message does not carry this one's text.
        sb.Remove(0, sb.Length);
    }

    static EditorDebugError()
    {
        sb = new StringBuilder();
    }

    public static void ComponentIsNull(Type type, Type component, bool IsSendAnalytics)
    {
        sb.Append("ERROR ").Append(type).Append(": Component ").Append(component).Append(" is null");
        SendMessage(IsSendAnalytics);
    }

    public static void DublicateScript(Type type, GameObject firstGo, GameObject curGo, bool IsSendAnalytics)
    {
        // The bool casts use Unity's object truth test, so a null or destroyed GameObject
        // contributes an empty name, e.g. "ERROR Foo: Dublicate on B. First on A".
        sb.Append("ERROR ").Append(type).Append(": Dublicate on ").Append(((bool)curGo) ? curGo.name : string.Empty).Append(". First on ").Append(((bool)firstGo) ? firstGo.name : string.Empty);
        SendMessage(IsSendAnalytics);
    }

    public static void ObjectIsNull(Type type, string name, bool IsSendAnalytics)
    {
        sb.Append("ERROR ").Append(type).Append(": Object ").Append(name).Append(" is null");
        SendMessage(IsSendAnalytics);
    }

    public static void AnyError(Type type, string sendText, bool IsSendAnalytics)
    {
        sb.Append("ERROR ").Append(type).Append(": ").Append(sendText);
        SendMessage(IsSendAnalytics);
    }
}
