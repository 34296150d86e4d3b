/*
 * Lets a clickable list item also scroll its ScrollRect: drags become vertical velocity, and
 * clicks report the item's ID through OnClick.
 */
using System;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine;

public class ScrollAndClick : EventTrigger
{
    private int ID;

    private ScrollRect sr;
    private Vector2 v22;

    public event Action<int> OnClick;

    public void SetID(int id) { ID = id; }

    public override void OnDrag(PointerEventData data)
    {
        // The ScrollRect is taken from the grandparent, found on the first drag.
        if(sr == null)
            sr = transform.parent.parent.GetComponent<ScrollRect>();

        sr.verticalNormalizedPosition = Mathf.Clamp(sr.verticalNormalizedPosition, 0.001f, 0.999f);

        // Drag delta times 70 becomes the velocity, with the horizontal part dropped: delta (3,2)
        // gives (0,140).
        v22 = data.delta * 70;
        v22.x = 0;

        sr.velocity = v22;
    }

    public override void OnPointerClick(PointerEventData data) {
        OnClick?.Invoke(ID);
    }
}
