using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

/// <summary>
/// A group of press areas handled as one control. Each element has a trigger image (the area that
/// takes the press, whose sprite and colour mark the button's state) and an optional visual image
/// (the icon, which can swap between a released and a pressed sprite). Callback reports
/// (id, true) on press and (id, false) on release; CallbackOnUp reports the release alone.
/// </summary>
public class UIPointerDownUpElements : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    [Serializable]
    public class Element
    {
        public Image Trigger;
        public Image Visual;
        public Sprite VisualOff;
        public Sprite VisualOn;

        [NonSerialized]
        public bool Pressed;
    }

    [SerializeField]
    private Element[] m_Elements = new Element[0];

    /// <summary>
    /// Set where the listener reads (id, false) as a let-go rather than as a tap; see OnDisable.
    /// </summary>
    [SerializeField]
    private bool m_ReportReleaseOnHide;

    /// <summary>
    /// The element each pointer (finger) went down on; its release goes to that element wherever
    /// the pointer is lifted, as the event system sends the up to the object that took the down.
    /// </summary>
    private readonly Dictionary<int, int> m_PointerElements = new Dictionary<int, int>();

    public event Action<int, bool> Callback;
    public event Action<int> CallbackOnUp;

    public int Count
    {
        get { return m_Elements.Length; }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // Later elements are drawn over earlier ones, so the last one under the pointer takes it.
        for (int i = m_Elements.Length - 1; i >= 0; i--)
        {
            if (IsClickable(i) && CheckTriggerArea(i, eventData.position))
            {
                m_PointerElements[eventData.pointerId] = i;
                Click(i, true);
                return;
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        int id;
        if (!m_PointerElements.TryGetValue(eventData.pointerId, out id)) return;

        m_PointerElements.Remove(eventData.pointerId);
        Click(id, false);
    }

    /// <summary>
    /// Presses or releases element id as a pointer would, clickable or not.
    /// </summary>
    public void Click(int id, bool state)
    {
        var elem = m_Elements[id];
        elem.Pressed = state;
        SetVisualState(elem);

        if (Callback != null) Callback(id, state);
        if (!state && CallbackOnUp != null) CallbackOnUp(id);
    }

    /// <summary>
    /// True when element id is shown and pos (screen pixels) lies inside its trigger.
    /// </summary>
    public bool CheckTriggerArea(int id, Vector2 pos)
    {
        var trigger = m_Elements[id].Trigger;
        return trigger != null && trigger.isActiveAndEnabled
            && RectTransformUtility.RectangleContainsScreenPoint(trigger.rectTransform, pos, null);
    }

    /// <summary>
    /// A clickable element takes presses; the trigger's raycast flag is the switch, as in the UI.
    /// </summary>
    public void ActiveClickable(int id, bool state)
    {
        m_Elements[id].Trigger.raycastTarget = state;
    }

    public void ActiveAllClickable(bool state)
    {
        for (int i = 0; i < m_Elements.Length; i++)
        {
            ActiveClickable(i, state);
        }
    }

    private bool IsClickable(int id)
    {
        var trigger = m_Elements[id].Trigger;
        return trigger != null && trigger.raycastTarget;
    }

    /// <summary>
    /// Shows or hides element id; a hidden element takes no presses.
    /// </summary>
    public void ShowVisual(int id, bool state)
    {
        var elem = m_Elements[id];
        if (elem.Trigger != null) elem.Trigger.enabled = state;
        if (elem.Visual != null) elem.Visual.enabled = state;
    }

    public void SetTriggerSprite(int id, Sprite sprite)
    {
        m_Elements[id].Trigger.sprite = sprite;
    }

    public void SetAllTriggerSprite(Sprite sprite)
    {
        for (int i = 0; i < m_Elements.Length; i++)
        {
            SetTriggerSprite(i, sprite);
        }
    }

    public void SetColorTriggerSprite(int id, Color color)
    {
        m_Elements[id].Trigger.color = color;
    }

    public void SetVisualImageSprite(int id, Sprite sprite)
    {
        m_Elements[id].Visual.sprite = sprite;
    }

    /// <summary>
    /// Sets the icon sprites of element id for released (off) and pressed (on), and shows the one
    /// for its present state.
    /// </summary>
    public void SetSprites(int id, Sprite off, Sprite on)
    {
        var elem = m_Elements[id];
        elem.VisualOff = off;
        elem.VisualOn = on;
        SetVisualState(elem);
    }

    /// <summary>
    /// Releases every element without reporting it, so a press held when the control was switched
    /// off does not stick.
    /// </summary>
    public void SetDefault()
    {
        m_PointerElements.Clear();
        for (int i = 0; i < m_Elements.Length; i++)
        {
            m_Elements[i].Pressed = false;
            SetVisualState(m_Elements[i]);
        }
    }

    /// <summary>
    /// A hidden control gets no release from the fingers that hold it, so it lets go of its presses
    /// without acting on them. Where the listener reads a release as a let-go (the car controls, the
    /// attack areas), m_ReportReleaseOnHide has each let-go reported to Callback, after the press is
    /// cleared; a release that no finger made is no CallbackOnUp.
    /// </summary>
    void OnDisable()
    {
        var held = Array.FindAll(m_Elements, e => e.Pressed);
        SetDefault();
        if (!m_ReportReleaseOnHide || Callback == null) return;
        foreach (var elem in held) Callback(Array.IndexOf(m_Elements, elem), false);
    }

    public void SetActive(bool state)
    {
        gameObject.SetActive(state);
    }

    private static void SetVisualState(Element elem)
    {
        var sprite = elem.Pressed ? elem.VisualOn : elem.VisualOff;
        if (elem.Visual != null && sprite != null) elem.Visual.sprite = sprite;
    }
}
