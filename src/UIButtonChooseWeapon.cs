/*
 * One weapon button on the choose panel, tagged with a subtype: a click on its child Button is
 * re-raised as ClickEvent carrying the button itself, and its methods show, highlight, label and
 * dim it.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class UIButtonChooseWeapon : MonoBehaviour
{
    public WeaponsSubTypes TypeButton;

    public Text Label;

    public Image ChooseImage;

    public Image[] Images;

    public event Action<UIButtonChooseWeapon> ClickEvent;

    void Awake()
    {
        Button but = GetComponentInChildren<Button>();

        if (but != null)
        {
            but.onClick.AddListener(SimulateClick);
        }
    }

    public bool FullDisable
    {
        get
        {
            return !gameObject.activeSelf;
        }
        set
        {
            gameObject.SetActive(!value);
        }
    }

    /// <summary>
    /// Only ChooseImage's raycastTarget changes; other graphics keep theirs.
    /// </summary>
    public void ActiveClickable(bool state)
    {
        ChooseImage.raycastTarget = state;
    }

    void SimulateClick()
    {
        if (ClickEvent != null)
        {
            ClickEvent(this);
        }
    }

    public void SetImage(bool state)
    {
        ChooseImage.enabled = state;
    }

    /// <summary>
    /// The label text is written only when the label is shown, and an unassigned Label is skipped.
    /// </summary>
    public void Set(bool isLabel, bool isImage, string str)
    {
        SetImage(isImage);

        if (Label)
        {
            Label.enabled = isLabel;

            if (isLabel)
            {
                Label.text = str;
            }
        }
    }

    public void Active(bool status)
    {
        gameObject.SetActive(status);
    }

    /// <summary>
    /// Full opacity when status is true, half otherwise, applied to every image in Images.
    /// </summary>
    public void AlphaActive(bool status)
    {
        Color color;

        float alpha = status ? 1 : 0.5f;

        for (int i = 0; i < Images.Length; i++)
        {
            color = Images[i].color;
            color.a = alpha;
            Images[i].color = color;
        }
    }
}
