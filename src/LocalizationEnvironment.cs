/*
 * Activates exactly one of two scene variants in Awake, ruEnv when StaticData.RUL is true and
 * enEnv otherwise, and deactivates the other.
 */
using UnityEngine;

public class LocalizationEnvironment : MonoBehaviour
{
    [SerializeField] private GameObject ruEnv;
    [SerializeField] private GameObject enEnv;

    void Awake()
    {
        if(StaticData.RUL == true)
        {
            ruEnv.SetActive(true);
            enEnv.SetActive(false);
        }
        else
        {
            enEnv.SetActive(true);
            ruEnv.SetActive(false);
        }
    }
}
