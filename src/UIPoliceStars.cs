/*
 * Passes a star count to the inherited UISpritesDraw Set method.
 */
using UnityEngine;

public sealed class UIPoliceStars : UISpritesDraw
{
    public void SetStars(int value)
    {
        Set(value);
    }
}
