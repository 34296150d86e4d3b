/*
 * Switches every object in widgets on or off together; state starts at -1, so Active reads false
 * until it is first set.
 */
using UnityEngine;

public class BlackWidgets : MonoBehaviour
{
    [SerializeField] private GameObject[] widgets;
    int state = -1;

    public bool Active
    {
        get { return state > 0;}
        set
        {
            state = value ? 1 : 0;
            for (int i = 0; i < widgets.Length; i++)
            {
                widgets[i].SetActive(value);
            }
        }

    } 
}
