/*
 * Exposes activation of this whole GameObject as three public methods; deactivating it also stops
 * this component.
 */
using UnityEngine;

public class EnablerDisabler : MonoBehaviour
{
    public void Enable()
    {
        gameObject.SetActive(true);
    }
    public void Disable()
    {
        gameObject.SetActive(false);
    }
    public void SetEnabled(bool value)
    {
        gameObject.SetActive(value);
    }
}
