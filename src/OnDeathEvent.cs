/*
 * Relays LifeControl's AfterDeath to a UnityEvent set in the inspector, whose listeners can call
 * DestroyThis or DeactiveThis. Without a LifeControl on the same object, the event never fires.
 */
using UnityEngine;
using UnityEngine.Events;

public class OnDeathEvent : MonoBehaviour
{
    [SerializeField] private UnityEvent OnDeath;

    private void Awake()
    {
        var lifeControl = GetComponent<LifeControl>();

        if (lifeControl != null)
            lifeControl.AfterDeath += DeathAction;
    }

    private void DeathAction(object sender, DeathArgs e)
    {
        if (OnDeath != null)
            OnDeath.Invoke();
    }

    public void DestroyThis()
    {
        Destroy(gameObject);
    }

    public void DeactiveThis()
    {
        gameObject.SetActive(false);
    }
}
