/*
 * Holds the health bar and aim marker that ControllerTargetInfo uses, and toggles its own object
 * only when the state actually changes.
 */
using UnityEngine;

public class UITargetInfo : MonoBehaviour
{
    public UITargetInfoBar InfoBar;

    public UIAimChange AimBar;

    public bool Active
    {
        get { return gameObject.activeSelf; }
        set
        {
            if (gameObject.activeSelf != value)
            {
                gameObject.SetActive(value);
            }
        }
    }
}
