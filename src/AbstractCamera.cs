/*
 * Base class for cameras that a CameraSwitcher manages. Awake registers the instance. TurnOn,
 * TurnOff and OnDestroy each set a single change in m_Args and broadcast it through the static
 * Change event. Subclasses hook in through OnAwake and Destroy and supply Camera, ID and Pivot.
 */
using System;
using UnityEngine;

public abstract class AbstractCamera : MonoBehaviour, ICameraManageable {
    public struct Args {
        public int Registry;
        public int State;

        public void Clear() {
            Registry = 0;
            State = 0;
        }

        /// <summary>
        /// Stores 1 for true and 2 for false, so 0 can mean that the field did not change.
        /// </summary>
        public void SetRegistry(bool state) {
            Registry = state ? 1 : 2;
        }

        public void SetState(bool state) {
            State = state ? 1 : 2;
        }
    }

    /// <summary>
    /// Values of Args.Registry.
    /// </summary>
    public enum ArgsRegistry {
        Unchanged = 0,
        Registered = 1,
        Unregistered = 2
    }

    /// <summary>
    /// Values of Args.State.
    /// </summary>
    public enum ArgsState {
        Unchanged = 0,
        Active = 1,
        Deactive = 2
    }

    ///<param name="ICameraManageable">camera</param>
    ///<param name="Args">0: not check, 1: on, 2:off</param>      
    public static event Action<ICameraManageable, Args> Change;
    /// <summary>
    /// This struct is reused for every event. It is cleared before and after each broadcast, so
    /// listeners see only the field the current call set; for example, TurnOn sends Registry 0 and
    /// State 1.
    /// </summary>
    protected Args m_Args = default(Args);

    public static void ClearChange()
    {
        // The event is static, so its subscribers stay across camera instances until this call
        // drops them all.
        Change = null;
    }

    protected virtual void OnAwake() { }

    protected virtual void Destroy() { }

    protected void Awake()
    {
        CameraSwitcher.RegistryStatic(this);
        OnAwake();
    }

    protected void OnDestroy()
    {
        m_Args.Clear();
        m_Args.SetRegistry(false);
        CallChange();
        Destroy();
    }

    [ContextMenu("TurnOff")]
    public void TurnOff()
    {
        m_Args.Clear();
        m_Args.SetState(false);
        // Active runs before the event fires, so listeners already see the camera disabled.
        Active(false);
        CallChange();
    }

    private void CallChange()
    {
        if (Change != null)
            Change(this, m_Args);
        m_Args.Clear();
    }

    [ContextMenu("TurnOn")]
    public void TurnOn()
    {
        m_Args.Clear();
        m_Args.SetState(true);
        Active(true);
        CallChange();
    }

    public abstract Camera Camera { get; }
    public abstract void Active(bool state);
    public abstract int ID { get; }

    public abstract Transform Pivot { get; }
}
