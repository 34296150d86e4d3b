/*
 * Singleton component that reports game-time analytics through UserAnalytics.PushMessageSent. On
 * awake it starts a coroutine that waits for internet reachability before sending one-time session
 * messages, and it subscribes to a ComponentPeriods end-period event. Each ended period sends a
 * GAME_TIME_END message and can also update the static current-period string that
 * GetCurrentPeriodMessage returns. Static flags limit initialisation and the session messages to
 * once per run, even if more instances awake.
 */
using UnityEngine;
using System.Collections;

public class AnalyticGameTime : MonoSingleton<AnalyticGameTime> {

    private const string GAME_TIME = "GAME_TIME ";
    private const string GAME_TIME_END = "GAME_TIME_END ";

    /// <summary>
    /// Static, so every instance and caller sees the same value; it stays empty until a period ends
    /// or SetMessage runs.
    /// </summary>
    private static string m_CurMessage = string.Empty;

    public static string GetCurrentPeriodMessage() {
        return m_CurMessage;
    }

    [SerializeField]
    private bool m_UseCurrentMessage = true;
    [SerializeField]
    private ComponentPeriods m_PeriodsControl;

    /// <summary>
    /// Static guard: only the first instance to reach InitPeriods subscribes to EndPeriod, and
    /// later instances return early.
    /// </summary>
    private static bool m_IsInit;
    private void InitPeriods() {
        if(m_IsInit) {
            DestroyIfLast();
            return;
        }
        m_IsInit = true;
        // Unity's DontDestroyOnLoad applies to root GameObjects, so it is called only when there
        // is no parent.
        if(transform.parent == null) {
            DontDestroyOnLoad(gameObject);
        }

        DestroyIfLast();
        if(m_PeriodsControl) {
            m_PeriodsControl.EndPeriod += OnEndPeriod;
        }
    }
    private void DestroyIfLast() {
    }
    private void SetCurrent() {
    }
    private void OnEndPeriod(MonoBehaviour mono, ComponentPeriods.Args args) {
        if(m_UseCurrentMessage) {
            // The true form of the period string becomes the current message, and the false form
            // is the one pushed as an event.
            m_CurMessage = GAME_TIME + args.GetPeriodString(true);
        }
        EventSendMessage(args.GetPeriodString(false));
    }

    private void SetMessage(PeriodTimer prevPeriod, PeriodTimer curPeriod) {
        // When the previous and current period are the same object, the over-message form is used;
        // otherwise the regular message is used.
        m_CurMessage = GAME_TIME + (prevPeriod == curPeriod ? curPeriod.GetOverMessage() : curPeriod.GetMessage());
    }
    private void SetEndPeriod(PeriodTimer curPeriod) {
        EventSendMessage(curPeriod.GetMessage());
    }

    private void EventSendMessage(string msg) {
        // For example, msg "X" becomes "<GAME_TIME_END X>", with the space coming from the
        // constant.
        msg = "<" + GAME_TIME_END + msg + ">";

        bool offPush = false;
        if(!offPush) {
            UserAnalytics.PushMessageSent(msg);
        }
    }

    protected override void OnAwake() {
        if(transform.root == null) {
            DontDestroyOnLoad(gameObject);
        }
        InitManualSession();
        InitPeriods();
        SetCurrent();
    }

    void Update() {
    }


    [SerializeField]
    private bool ManualSession = true;
    [SerializeField]
    private float TimeEarlySession = 10f;
    [SerializeField]
    private float TimeBetweenCheck = 1f;
    /// <summary>
    /// Static: once any instance has sent the session messages, later instances don't start the
    /// coroutine.
    /// </summary>
    private static bool m_IsManualSession;

    private void InitManualSession() {
        if(ManualSession) {
            if(!m_IsManualSession) {
                StartCoroutine(CheckForManualSession());
            }
        }
    }
    /// <summary>
    /// Any reachability other than NotReachable counts as online; state tells whether the check
    /// happened inside the early window.
    /// </summary>
    private bool Check(bool state) {
        var reach = Application.internetReachability;
        if(reach != NetworkReachability.NotReachable) {
            SendMessageSession();
            SendEarlyMessageSession(state);
            m_IsManualSession = true;
            return true;
        }
        return false;
    }
    /// <summary>
    /// In the first phase, reachability is checked every TimeBetweenCheck seconds of unscaled time
    /// until TimeEarlySession runs out. After that it is checked at the same spacing indefinitely.
    /// With 10 and 1, that gives about ten early checks, then a LATER message when it finally
    /// connects.
    /// </summary>
    private IEnumerator CheckForManualSession() {
        float timer = TimeEarlySession;
        float _timeBetween = 0f;
        while(timer > 0f) {
            if(Check(true)) {
                yield break;
            }
            _timeBetween = 0f;
            while(_timeBetween < TimeBetweenCheck) {
                _timeBetween += Time.unscaledDeltaTime;
                yield return null;
            }
            // Subtracts the time that actually elapsed, which can exceed TimeBetweenCheck by up to
            // one frame.
            timer -= _timeBetween;
        }
        while(true) {
            if(Check(false)) {
                yield break;
            }
            _timeBetween = TimeBetweenCheck;
            while(_timeBetween > 0f) {
                _timeBetween -= Time.unscaledDeltaTime;
                yield return null;
            }
        }
    }

    /// <summary>
    /// Static flags make each session message go out once per run, whichever instance sends it.
    /// </summary>
    private static bool session;
    private static bool earlySession;

    private void SendMessageSession() {
        if(!session) {
            session = true;
            string message = "MANUAL_SESSION";
            UserAnalytics.PushMessageSent(message);
        }
    }

    private void SendEarlyMessageSession(bool early) {
        if(!earlySession) {
            earlySession = true;
            string message = early ? "MANUAL_SESSION_EARLY" : "MANUAL_SESSION_LATER";
            UserAnalytics.PushMessageSent(message);
        }
    }
}
