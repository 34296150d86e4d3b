/*
 * Holds references to the timer and counter panels. In Awake, for each assigned panel, it takes
 * the first Text among its children as that panel's text and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;


public class NumericInfoUI : MonoBehaviour
{
    public GameObject timeLeftPanel;
    public Text timeLeftText;
    public MyTween.MyTweenColor tweenColor;

    public GameObject countOfAllPanel;
    public Text countOfAllText;

    void Awake()
    {
        Init();
    }

    void Init()
    {
        if (timeLeftPanel)
        {
            timeLeftText = timeLeftPanel.GetComponentInChildren<Text>();
            timeLeftPanel.SetActive(false);
        }

        if (countOfAllPanel)
        {
            countOfAllText = countOfAllPanel.GetComponentInChildren<Text>();
            countOfAllPanel.SetActive(false);
        }
    }
}
