/*
 * Flashes a UI Text between its original colour and a given one every delta seconds through
 * InvokeRepeating. Once about time seconds have passed it restores the original, and calls made
 * mid-flash are ignored.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(Text))]
public class TextFlick : MonoBehaviour
{
    private Text __text;
    int counts;

    float delta = 0.5f;

    float time = 2f;

    Color clrA;
    Color clrB;
    Color textColor;
    bool IsActive;

    void Awake()
    {
        __text = GetComponent<Text>();
        if (__text != null)
        {
            textColor = __text.color;
            clrA = textColor;
        }
    }

    public void StartFlick(Color clr2, float t = 2, float dlt = 0.5f)
    {
        if (IsActive)
            return;
        IsActive = true;
        clrB = clr2;
        delta = dlt;
        counts = 0;

        if (__text != null)
        {
            time = t;
            InvokeRepeating("Flick", 0, delta);
        }
    }

    //flicker-flicker effect
    void Flick()
    {
        counts++;
        // With t = 2 and dlt = 0.5, calls 1 to 4 toggle the colour and call 5 (2.5 > 2) restores
        // the original.
        if (counts * delta > time)
        {
            textColor = clrA;
            CancelInvoke("Flick");
            IsActive = false;
        }
        else
            textColor = (textColor == clrA) ? clrB : clrA;

        __text.color = textColor;
    }
}
