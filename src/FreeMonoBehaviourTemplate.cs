/*
 * Base class that maps Unity lifecycle messages onto overridable hooks.
 */
using UnityEngine;

public abstract class FreeMonoBehaviourTemplate : MonoBehaviour
{
    private bool isInit;

    protected virtual void InitAwake()
    {
    }

    protected virtual void InitStart()
    {
    }

    protected virtual void SetEnable()
    {
    }

    protected virtual void SetDisable()
    {
    }

    private void Awake()
    {
        InitAwake();
    }

    private void OnEnable()
    {
        // The first OnEnable runs before Start, so SetEnable fires only on re-enables, after
        // InitStart has handled the initial state.
        if (isInit)
        {
            SetEnable();
        }
    }

    private void Start()
    {
        InitStart();
        isInit = true;
    }

    private void OnDisable()
    {
        // Unlike SetEnable, SetDisable also fires when the object is disabled before Start.
        SetDisable();
    }
}
