/*
 * Switches a GameObject's active state the first time m_Zone raises Enter. DisabledToEnabled hides
 * the object in Awake and shows it on entry. EnabledToDisabled leaves the object as it is and
 * hides it on entry. Without m_Zone nothing happens, not even the initial hide.
 */
using UnityEngine;

public class GameObjectSetActiveTrigger : MonoBehaviour
{
    [SerializeField]
    private GameObject objectForSetActive;

    private enum Behaviour
    {
        EnabledToDisabled = 0,
        DisabledToEnabled = 1
    }

    [SerializeField]
    private Behaviour curBehaviour;

    [SerializeField]
    private TriggerZone m_Zone;

    private void Awake()
    {
        // An unassigned target falls back to this component's own GameObject.
        if (!objectForSetActive)
        {
            objectForSetActive = gameObject;
        }

        if (m_Zone)
        {
            switch (curBehaviour)
            {
                case Behaviour.DisabledToEnabled:
                {
                    objectForSetActive.SetActive(false);
                    m_Zone.Enter += Enable;
                }
                break;
                case Behaviour.EnabledToDisabled:
                {
                    m_Zone.Enter += Disable;
                }
                break;
            }

        }
    }

    /// <summary>
    /// Both handlers unsubscribe after acting, so later zone entries change nothing.
    /// </summary>
    private void Enable()
    {
        objectForSetActive.SetActive(true);

        m_Zone.Enter -= Enable;
    }

    private void Disable()
    {
        objectForSetActive.SetActive(false);

        m_Zone.Enter -= Disable;
    }
}
