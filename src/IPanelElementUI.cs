/*
 * Base for panel parts that show and hide their own GameObject and report each real state change,
 * with the part's ID, through OnActive; SetPanelElement runs Init once, then sets activity.
 */
using UnityEngine;
using System;

public abstract class IPanelElementUI: MonoBehaviour
{
    [HideInInspector]
    public int ID;
    public int Priority;
    
    public event Action<int, bool> OnActive;

    private bool _pauseElementInit;

    /// <summary>
    /// -1 means never set, so the first Active call always passes the equality check.
    /// </summary>
    protected int isActive = -1;

    public bool IsActive { get { return isActive == 1; } }

    public void Active(bool state)
    {
        var act = state ? 1 : 0;
        if (isActive == act) return;
        isActive = act;
        gameObject.SetActive(state);
        if (OnActive != null) OnActive(ID, state);
    }

    public virtual void Init() { }

    public void SetPanelElement(int id, bool activity)
    {
        ID = id;

        if (!_pauseElementInit)
        {
            Init();
            _pauseElementInit = true;
        }

        Active(activity);
    }
}
