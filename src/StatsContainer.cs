/*
 * Holds the fill images and two texts of a stat bar. It has no logic.
 */
using UnityEngine.UI;
using UnityEngine;

public class StatsContainer : MonoBehaviour
{
    public Image Fill;

    public Image RedFill;

    public Image GreenFill;

    public Text LeftText;
    public Text RightText;
}
