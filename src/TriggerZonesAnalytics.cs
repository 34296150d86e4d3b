/*
 * Reports each entry into a configured trigger zone through SendEvent as a zone description plus a
 * time-period label. TriggerZonesEvents wires each zone's Enter to a callback that captures the
 * zone's index. It can activate or deactivate zones and raises Args carrying the current and
 * previous index and extra IDs. TriggerZonesAnalytics.Init must run first: it builds Periods from
 * m_Timers, records the start time, subscribes to the event and then initialises the zones.
 */
using UnityEngine;
using Action = System.Action;
using Action1 = System.Action<string, string>;


public class TriggerZonesAnalytics : MonoBehaviour {

    public event Action1 SendEvent;

    [SerializeField]
    private float[] m_Timers;
    [SerializeField]
    private TriggerZonesEvents m_TriggersEvents;

    private Periods m_Periods;
    private float m_LastTime;
    private float GetCurrentTime() {
        return Time.time;
    }
    public void Init() {
        m_Periods = new Periods(m_Timers);
        m_LastTime = GetCurrentTime();
        // Removing the handler before adding it means a repeated Init doesn't subscribe twice.
        m_TriggersEvents.Event -= OnEvent;
        m_TriggersEvents.Event += OnEvent;
        m_TriggersEvents.Init();
    }
    private void OnEvent(TriggerZonesEvents.Args args) {
        // The return comes before m_LastTime is updated, so the next measured interval also covers
        // any skipped entries.
        if(SendEvent == null || m_Periods.Count <= 0) {
            return;
        }
        
        if(args.Event == TriggerZonesEvents.EventType.Enter) {
            var curTime = GetCurrentTime();
            // Time since the previous entry, or since Init for the first entry; for example, Init
            // at 2.0 and entry at 9.5 gives 7.5.
            var time = curTime - m_LastTime;
            m_LastTime = curTime;
            PeriodTimer period;
            string strPeriod = string.Empty;
            if(m_Periods.GetPeriodByTime(time, out period)) {
                strPeriod = period.GetMessage();
            }
            else {
                // When no period matches the time, the last period's over-message is used.
                period = m_Periods.GetLastPeriod();
                strPeriod = period.GetOverMessage();
            }
            string strTrigger;
            // PrevIndex is -1 on the first entry after Init.
            if(args.PrevIndex < 0) {
                strTrigger = "Вход в область " + GetZoneString(args.Index, args.ZoneExtraID);
            }
            else {
                strTrigger = "Переход из область " + GetZoneString(args.PrevIndex, args.PrevZoneExtraID) + " в область " +
                    GetZoneString(args.Index, args.ZoneExtraID);
            }

            SendEvent(strTrigger, strPeriod);
        }
    }

    private string GetZoneString(int index, string id) {
        // One-based fallback: index 0 with an empty ID gives "1".
        return string.IsNullOrEmpty(id) ? (index + 1).ToString() : id;
    }
}

[System.Serializable]
public class TriggerZonesEvents {

    /// <summary>
    /// -1 means no zone has been entered since Init.
    /// </summary>
    private int m_LastTriggerIndex = 0;

    [SerializeField]
    TriggerInfo[] m_Triggers;
    public enum ActionTriggerZone {
        None,
        Deactive,
        Active,
    }
    /// <summary>
    /// Applied to every zone except the one just entered.
    /// </summary>
    [SerializeField]
    ActionTriggerZone m_ActionForOtherTriggerZoneAfterEnter = ActionTriggerZone.None;

    [System.Serializable]
    class TriggerInfo {
        [SerializeField]
        TriggerZone m_Trigger;
        [SerializeField]
        string m_ExtraInfo;

        [SerializeField]
        private ActionTriggerZone ActionAfterEnter = ActionTriggerZone.None;

        public TriggerInfo() { }
        public TriggerInfo(TriggerZone zone) {
            m_Trigger = zone;
        }

        public void SetEnterEvent(System.Action act) {
            if(m_Trigger == null) {
                Debug.LogError(GetType() + " error: Trigger is null");
                return;
            }
            m_Trigger.ClearEvents();
            m_Trigger.Enter += () => {
                if(act != null) {
                    act();
                }
                if(ActionAfterEnter != ActionTriggerZone.None) {
                    Active(ActionAfterEnter == ActionTriggerZone.Active);
                }    
            };
        }

        public void Active(bool state) {
            if(m_Trigger != null) {
                m_Trigger.Active(state);
            }
        }

        public TriggerZone Trigger {
            get {
                return m_Trigger;
            }
        }

        public string ExtraID {
            get {
                return m_ExtraInfo;
            }
        }
    }

    /// <summary>
    /// A null argument keeps the current array; new entries have no extra ID and no after-enter
    /// action, and Init must be called to wire them.
    /// </summary>
    public void SetTriggers(TriggerZone[] zones) {
        if(zones == null) {
            return;
        }
        m_Triggers = new TriggerInfo[zones.Length];
        for(int i = 0; i < m_Triggers.Length; ++i) {
            m_Triggers[i] = new TriggerInfo(zones[i]);
        }
    }

    public event System.Action<Args> Event;

    private string GetZoneStr(int index) {
        return string.Format("Зона {0}", index);
    }
    private string GetTimeGroup(float seconds) {
        // Lower bounds are inclusive: 4.9 falls in the first group, 5 in the second, and 60 in the
        // last.
        if(seconds < 5) {
            return "0 ~ 5 секунд";
        }
        if(seconds < 10) {
            return "5 ~ 10 секунд";
        }
        if(seconds < 20) {
            return "10 ~ 20 секунд";
        }
        if(seconds < 30) {
            return "20 ~ 30 секунд";
        }
        if(seconds < 60) {
            return "30 ~ 60 секунд";
        }
        return "больше 60 секунд";
    }

    private string GetJumpStr(int last) {
        return string.Format("прыжок с {0}-го триггера!", last);
    }


    private void CallEvent(Args args, EventType _event) {
        // Event is only set on the args when someone is subscribed.
        if(Event != null) {
            args.Event = _event;
            Event(args);
        }
    }

    public enum EventType {
        None,
        Enter,
    }
    public struct Args {
        public int PrevIndex;
        public int Index;
        public string ZoneExtraID;
        public string PrevZoneExtraID;
        public float PeriodTime;
        public EventType Event;
    }

    public void Init() {
        m_LastTriggerIndex = -1;
        InitArray(m_Triggers);
    }

    void InitArray(TriggerInfo[] array) {
        for(int i = 0; i < array.Length; ++i) {
            // Copies i so each closure keeps its own index; the shared loop variable would
            // otherwise be read at call time.
            var index = i;
            array[i].SetEnterEvent(() => {
                TriggerEnter(index);
            }
                );
        }
    }

    private void ActionForOtherTriggerZoneAfterEnter(int ignoreIndex) {
        if(m_ActionForOtherTriggerZoneAfterEnter != ActionTriggerZone.None) {
            bool active = (m_ActionForOtherTriggerZoneAfterEnter == ActionTriggerZone.Active);
            for(int i = 0; i < m_Triggers.Length; ++i) {
                if(i == ignoreIndex) {
                    continue;
                }
                m_Triggers[i].Active(active);
            }
        }
    }
    private void TriggerEnter(int index) {
        var trigger = m_Triggers[index];
        // Other zones are toggled before the event is raised, and before the entered zone's own
        // after-enter action runs.
        ActionForOtherTriggerZoneAfterEnter(index);
        Args args = new Args();
        args.Index = index;
        args.ZoneExtraID = trigger.ExtraID;
        args.PrevIndex = m_LastTriggerIndex;
        // PrevZoneExtraID stays null on the first entry.
        if(m_LastTriggerIndex != -1) {
            args.PrevZoneExtraID = m_Triggers[m_LastTriggerIndex].ExtraID;
        }
        args.PrevIndex = m_LastTriggerIndex;
        // Updated after PrevIndex is filled, so the args still carry the previous zone.
        m_LastTriggerIndex = index;
        CallEvent(args, EventType.Enter);
    }
}
