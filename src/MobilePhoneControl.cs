/*
 * Runs a queue of Caller objects, one of them current, and rings for it after a pause by raising
 * ViewPanel with its name. The UI answers or rejects through the static AnswerToCall and
 * RejectCall, which reach CallerAction and RejectAction. An answered caller is removed once
 * DialogViewer reports the dialog shown, and a rejected one goes to the back of the queue.
 * inAction marks a call in progress and holds back further rings.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.Events;
using System.Collections.Generic;

public class MobilePhoneControl : MonoBehaviour
{
    public static MobilePhoneControl I;

    private List<Caller> CallersList;

    private Caller currentCaller;

    static public event UnityAction RejectCallEvent;
    static public event UnityAction AnswerToCallEvent;

    static public event UnityAction<string> ViewPanel;

    private bool inAction;
    public bool InAction
    {
        get { return inAction; }
        set
        {
            // Setting true rejects the current caller while inAction already blocks ResetTimer, so
            // the queue rotates without a new ring; setting false schedules the current caller
            // again after 30 seconds.
            inAction = value;
            if (value)
                RejectCall();
            else
                ResetTimer(30);
        }
    }

    private Coroutine BetweenCallsCoroutine;

    private YieldInstruction yi;

    void Awake()
    {
        I = this;
        CallersList = new List<Caller>();

        RejectCallEvent += RejectAction;
        AnswerToCallEvent += CallerAction;
    }

    void Start() 
    {
        GlobalEventInGame.PlayerIsDeath += PlayerDeath;
        GlobalEventInGame.PlayerRespawn += RestartQueue;
    }

    void OnDestroy()
    {
        StopAllCoroutines();
        ClearCallers();
        RejectCallEvent -= RejectAction;
        AnswerToCallEvent -= CallerAction;
        GlobalEventInGame.PlayerIsDeath -= PlayerDeath;
        GlobalEventInGame.PlayerRespawn -= RestartQueue;
    }

    void OnEnable()
    {
        RestartQueue();
    }

    void OnDisable()
    {

        if (BetweenCallsCoroutine != null)
            StopCoroutine(BetweenCallsCoroutine);
    }

    private void RestartQueue()
    {
        // Rewinds to the head of the queue and rings it after 30 seconds; this runs on enable and
        // on respawn.
        if (CallersList.Count > 0)
        {
            currentCaller = CallersList[0];
            if (!inAction && currentCaller != null)
                BetweenCallsCoroutine = StartCoroutine(PauseBetweenCalls(30f));
        }
    }

    private void ClearCallers()
    {
        currentCaller = null;
        CallersList.Clear();
    }

    private void PlayerDeath()
    {
        // RejectAction rotates the queue and starts a wait that is stopped right after, so no ring
        // comes until RestartQueue runs again.
        RejectAction();
        if (BetweenCallsCoroutine!= null)
            StopCoroutine(BetweenCallsCoroutine);
    }

    static public void RejectCall()
    {
        if (RejectCallEvent != null)
            RejectCallEvent();
    }
    static public void AnswerToCall()
    {
        if (AnswerToCallEvent != null)
            AnswerToCallEvent();
    }

    void CallerAction()
    {
        if (currentCaller != null)
        {
            if (currentCaller.StartTalkingEvent != null)
                currentCaller.StartTalkingEvent();

            // The call ends when DialogViewer reports the dialog shown; inAction is set directly
            // so the property's reject is not triggered.
            DialogViewer.I.OnDialogWasShown += EndTalking;
            inAction = true;
        }
    }

    void EndTalking()
    {
        inAction = false;
        DialogViewer.I.OnDialogWasShown -= EndTalking;
        if (currentCaller != null)
        {
            if (currentCaller.EndTalkingEvent != null)
                currentCaller.EndTalkingEvent();

            // After the removal, the head of the queue becomes current and rings after 30 s.
            int i = CallersList.IndexOf(currentCaller);
            if (i != -1)
                CallersList.RemoveAt(i);
            currentCaller = CallersList.Count > 0 ? CallersList[0] : null;
            ResetTimer(30f);
        }
    }

    void RejectAction()
    {
        if (currentCaller != null)
        {
            if (currentCaller.RejectTalkingEvent != null)
                currentCaller.RejectTalkingEvent();

            // A lone caller stays current; otherwise it moves to the back, so [A, B, C] with A
            // current becomes [B, C, A] with B current.
            if (CallersList.Count > 1)
            {
                int i = CallersList.IndexOf(currentCaller);
                CallersList.RemoveAt(i);
                CallersList.Add(currentCaller);
                currentCaller = CallersList[0];
            }

            ResetTimer(30f);
        }
    }
    //resetTime - in seconds
    void ResetTimer(float resetTime = 30f)
    {
        // Does nothing while a call is in progress or no caller is current; otherwise it replaces
        // any pending wait.
        if (currentCaller != null && !inAction)
        {
            if (BetweenCallsCoroutine != null)
                StopCoroutine(BetweenCallsCoroutine);

            BetweenCallsCoroutine = StartCoroutine(PauseBetweenCalls(resetTime));
        }
    }

    void CallToMobile()
    {
        if (ViewPanel != null && currentCaller != null)
        {
            // If a call is in progress when the wait ends, the ring is put off by another 30
            // seconds; with no ViewPanel listener nothing is rescheduled.
            if (!inAction)
                ViewPanel(currentCaller.NpcName);
            else
                ResetTimer();
        }
    }

    IEnumerator PauseBetweenCalls(float time)
    {
        yi = new WaitForSeconds(time);
        yield return yi;

        CallToMobile();
    }

    public void AddCallerToList(Caller caller)
    {
        // Callers are unique by NpcName; only the first caller into an empty queue starts a ring,
        // after a shorter 5-second wait, and later ones wait their turn.
        if (caller != null && !FindCallerName(caller.NpcName))
        {
            CallersList.Add(caller);
            if (CallersList.Count == 1)
            {
                currentCaller = CallersList[0];
                if (!inAction && currentCaller != null)
                {
                    if (BetweenCallsCoroutine != null)
                        StopCoroutine(BetweenCallsCoroutine);

                    BetweenCallsCoroutine = StartCoroutine(PauseBetweenCalls(5f));
                }
            }
        }
    }

    bool FindCallerName(string name)
    {
        int l = CallersList.Count;
        for (int i = 0; i < l; i++)
        {
            if (CallersList[i].NpcName.CompareTo(name) == 0)
                return true;
        }
        return false;
    }
}
