/*
 * UI element that forwards pointer-down and pointer-up events, tagged with its ID, to subscribers,
 * and exposes the RectTransform of its image.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class TouchArea : MonoBehaviour, IPointerDownHandler, IPointerUpHandler
{
    public int ID;
    [SerializeField]
    private Image Image;

    public void Active(bool state)
    {
        gameObject.SetActive(state);
    }

    public event Action<int, PointerEventData> PointerDown;
    void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
    {
        // With no subscribers, the event is simply dropped.
        if (PointerUp != null) PointerUp(ID, eventData);
    }

    void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
    {
        if (PointerDown != null) PointerDown(ID, eventData);
    }

    public Vector3 Position
    {
        get
        {
            // When no Image is assigned, this falls back to the first Image among the children,
            // inactive ones included, and keeps it for later calls.
            if (Image == null) Image = GetComponentInChildren<Image>(true);
            return Image.GetComponent<RectTransform>().position;
        }
    }

    public RectTransform Rect
    {
        get
        {
            if (Image == null) Image = GetComponentInChildren<Image>(true);
            return Image.GetComponent<RectTransform>();
        }
    }

    public event Action<int, PointerEventData> PointerUp;
}
