/*
 * Runs one-shot delayed callbacks from a single scene instance. AddTimer stores a node with a
 * duration and returns an integer id. Each Update adds scaled or unscaled frame time to every
 * node, then removes a node and invokes it once its elapsed time has reached its duration.
 * StopTimer and UpdateTimer find nodes by id. The static wrappers go through Instance and return
 * NULL_ID when there is none. A callback may stop other timers during Update, and updateIndex
 * keeps the backward loop in step with the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class TimerController : MonoBehaviour, ITimer
{
    public const int NULL_ID = -1;
    /// <summary>
    /// New ids are maxID+1. Removing the node that holds the highest id lowers maxID, so that id
    /// can be handed out again. Example: with ids 0, 1 and 2, stopping 2 makes the next id 2.
    /// </summary>
    private int maxID = -1;
    private class Node
    {
        public float Timer;
        public float CounterTimer;
        public System.Action ActionOn;
        public bool UnscaleTime;

        public int ID;
    }
    public static TimerController Instance;
    private List<Node> ListOfTimers;

    private Node tempNode;

    public static bool Can { get { return Instance != null && Instance.gameObject != null; } }
    public int GetNullID { get { return NULL_ID; } }

    private bool deepPaused = false;
    private float deepPauseBeginTime = 0f;
    private int updateIndex = -1;

    /// <summary>
    /// While deep-paused, Update returns at once, so no timer advances or fires.
    /// </summary>
    public void DeepPauseTimers(bool deepPause)
    {
        if (deepPaused == deepPause)
        {
            return;
        }

        deepPaused = deepPause;
    }

    public static int StaticAddTimer(float timer, System.Action act, bool unscale = false)
    {
        return Can ? Instance.AddTimer(timer, act, unscale) : NULL_ID;
    }

    public static int StaticUpdateTimer(int num, float newTime, System.Action act, bool resetCurTime = true, bool createIfNone = false, bool unscale = false)
    {
        return Can ? Instance.UpdateTimer(num, newTime, act, resetCurTime, createIfNone, unscale) : NULL_ID;
    }

    /// <summary>
    /// A null action is refused with NULL_ID. Timer is the elapsed time, starting at 0, and
    /// CounterTimer is the duration. A duration of zero or less fires on the next Update.
    /// </summary>
    public int AddTimer(float timer, System.Action act, bool unscale = false)
    {
        if (act == null)
        {
            return NULL_ID;
        }

        tempNode = new Node()
        {
            Timer = 0f,
            ActionOn = act,
            UnscaleTime = unscale,
            CounterTimer = timer,
            ID = maxID + 1 != NULL_ID ? ++maxID : 0,
        };
        ListOfTimers.Add(tempNode);

        return tempNode.ID;
    }
    public static int StaticStopTimer(int num)
    {
        return Can ? Instance.StopTimer(num) : NULL_ID;
    }

    /// <summary>
    /// Searches from the end and removes the first match. It returns NULL_ID in every case, which a
    /// caller can store to clear its handle.
    /// </summary>
    public int StopTimer(int num)
    {
        if (num != NULL_ID)
        {
            for (int i = ListOfTimers.Count - 1; i >= 0; --i)
            {
                tempNode = ListOfTimers[i];

                if (tempNode.ID == num)
                {
                    if (tempNode.ID == maxID)
                    {
                        maxID--;
                    }

                    ListOfTimers.RemoveAt(i);
                    // While Update is running a callback at updateIndex, removing a node below
                    // that slot shifts the rest down. The index is lowered so Update's next step
                    // lands on the first node it has not yet visited.
                    if (i < updateIndex)
                    {
                        updateIndex--;
                    }
                    break;
                }
            }
        }
        return NULL_ID;
    }

    /// <summary>
    /// A null action stops the timer. A match gets its action, time mode and duration replaced, and
    /// its elapsed time reset when resetCurTime is set. With no match and createIfNone, a fresh
    /// timer is added with a new id, not num, so callers should keep the returned value.
    /// </summary>
    public int UpdateTimer(int num, float newTime, System.Action act, bool resetCurTime = true, bool createIfNone = false, bool unscale = false)
    {
        if (num == NULL_ID && !createIfNone)
        {
            return NULL_ID;
        }

        bool stop = act == null;
        if (stop)
        {
            StopTimer(num);
        }
        else
        {
            for (int i = ListOfTimers.Count - 1; i >= 0; --i)
            {
                tempNode = ListOfTimers[i];

                if (tempNode.ID == num)
                {
                    tempNode.ActionOn = act;
                    tempNode.UnscaleTime = unscale;
                    tempNode.CounterTimer = newTime;
                    if (resetCurTime)
                    {
                        tempNode.Timer = 0f;
                    }
                    return num;
                }
            }
        }

        if (createIfNone && !stop)
        {
            return AddTimer(newTime, act, unscale);
        }
        else
        {
            return NULL_ID;
        }
    }

    private void Awake()
    {
        // Instance always points to the most recently awakened controller.
        Instance = this;
        ListOfTimers = new List<Node>(10);
    }

    private void Update()
    {
        if (deepPaused)
        {
            return;
        }

        float deltatime = Time.deltaTime;
        float unscaleDeltaTime = Time.unscaledDeltaTime;

        for (int i = ListOfTimers.Count - 1; i >= 0; --i)
        {
            tempNode = ListOfTimers[i];
            // The check comes before the increment, so a timer fires on the Update after elapsed
            // time first reaches its duration. Example: 0.05 s with 0.02 s frames reaches 0.06
            // after three frames and fires on the fourth.
            if (tempNode.CounterTimer <= tempNode.Timer)
            {
                if (tempNode.ID == maxID)
                {
                    maxID--;
                }

                // The node is removed before the call, so a callback can start or update its own
                // timer without that new timer being removed here.
                ListOfTimers.RemoveAt(i);

                if (tempNode.ActionOn != null)
                {
                    updateIndex = i;
                    tempNode.ActionOn();
                    // Takes back the index that StopTimer may have lowered during the callback.
                    i = updateIndex;
                    updateIndex = -1;
                }
            }
            else
            {
                tempNode.Timer += tempNode.UnscaleTime ? unscaleDeltaTime : deltatime;
            }
        }
    }
}
