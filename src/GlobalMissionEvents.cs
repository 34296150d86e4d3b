/*
 * Static hub that lets code raise cutscene and mission events to any subscribers. Cutscene
 * notifications reuse one shared CutsceneArgs instance. Mission notifications pass a MissionArgs
 * struct whose optional message list is a shared static list. Both are cleared after dispatch, so
 * handlers must copy anything they keep.
 */
using System;
using System.Collections.Generic;

public class GlobalMissionEvents
{
    public enum TypeMissionEvent
    {
        None,
        Complete,
        Fail,
        SimpleEvent
    }

    public enum TypeMessage
    {
        None,
        Single,
        Multi
    }

    public class CutsceneArgs
    {
        public Type Type;
        public TypeCutsceneEvent Event;
        public string AddID;

        public CutsceneArgs()
        {
        }

        public void Clear()
        {
            Type = null;
            Event = TypeCutsceneEvent.None;
            AddID = null;
        }
    }

    public enum TypeCutsceneEvent
    {
        None,
        Begin,
        End,
        Skip
    }

    private static CutsceneArgs m_CutsceneArgs = new CutsceneArgs();
    public static event Action<CutsceneArgs> CutsceneEvent;
    /// <summary>
    /// Fills the shared args only when someone is subscribed, invokes the handlers synchronously,
    /// then resets the args. A handler that keeps the reference afterwards sees cleared fields.
    /// </summary>
    public static void CallCutsceneEvent(Type type, TypeCutsceneEvent eventType, string addID = null)
    {
        if (CutsceneEvent != null)
        {
            m_CutsceneArgs.Type = type;
            m_CutsceneArgs.Event = eventType;
            m_CutsceneArgs.AddID = addID;
            CutsceneEvent(m_CutsceneArgs);
        }
        m_CutsceneArgs.Clear();
    }

    /// <summary>
    /// Reused across calls to carry Multi messages and emptied after every dispatch.
    /// </summary>
    private static readonly List<string> Messages = new List<string>(10);

    public struct MissionArgs
    {
        public Type Type;
        public TypeMissionEvent Event;
        public TypeMessage TypeMessage;
        public string Message;
        public List<string> Messages;

        public void Clear()
        {
            Type = null;
            Event = TypeMissionEvent.None;
            TypeMessage = TypeMessage.None;
            Message = null;
            Messages.Clear();
        }
    }
    public static event Action<MissionArgs> MissionEvent;
    /// <summary>
    /// A non-empty list is copied into the shared Messages list and flagged Multi. With null or
    /// empty input, TypeMessage stays None and Messages stays null.
    /// </summary>
    public static void CallMissionEvent(Type type, TypeMissionEvent eventType, List<string> msgs = null)
    {
        if (MissionEvent != null)
        {
            var args = new MissionArgs();
            if (msgs != null && msgs.Count > 0)
            {
                Messages.Clear();
                args.TypeMessage = TypeMessage.Multi;
                Messages.AddRange(msgs);
                args.Messages = Messages;
            }
            CallMissionEvent(args, type, eventType);
        }
    }

    private static void CallMissionEvent(MissionArgs args, Type type, TypeMissionEvent eventType)
    {
        if (MissionEvent != null)
        {
            args.Type = type;
            args.Event = eventType;
            MissionEvent(args);
        }
        Messages.Clear();
    }

    /// <summary>
    /// A non-empty msg is sent as Single in Message. Otherwise TypeMessage stays None.
    /// </summary>
    public static void CallMissionEvent(Type type, TypeMissionEvent eventType, string msg = null)
    {
        if (MissionEvent != null)
        {
            var args = new MissionArgs();
            if (!string.IsNullOrEmpty(msg))
            {
                args.TypeMessage = TypeMessage.Single;
                args.Message = msg;
            }

            CallMissionEvent(args, type, eventType);
        }
    }

}
