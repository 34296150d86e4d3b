/*
 * Describes one phone caller for MobilePhoneControl: a read-only name, which the queue uses to
 * turn away duplicates, and optional start, end and reject callbacks that the queue invokes when
 * the call is answered, finished or rejected; Start and End are empty virtual hooks.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public class Caller
{
    public string NpcName { get { return npcName; } }
    private string npcName;

    public string[] dialogText;

    public int ID;
    public int Part;

    public Action StartTalkingEvent;
    public Action EndTalkingEvent;
    public Action RejectTalkingEvent;

	public Caller (string __name)
    {
        npcName = __name;
    }

    public Caller(string name, Action startTalkingEvent, Action endTalkingEvent, Action rejectTalkingEvent)
    {
        npcName = name;
        StartTalkingEvent = startTalkingEvent;
        EndTalkingEvent = endTalkingEvent;
        RejectTalkingEvent = rejectTalkingEvent;
    }

    //customizable function for executions when caller calls
    public virtual void Start() { }

    //customizable function for execution after conversation
    public virtual void End() { }
}
