/*
 * Pairs a key of type T with on and off sprites and picks one from a boolean.
 */
using UnityEngine;

public class SwitchSprites<T>
{
    public T        type;
    public Sprite   spriteOn;
    public Sprite   spriteOff;

    public Sprite   On { get { return spriteOn; } }
    public Sprite   Off { get { return spriteOff; } }

    public Sprite   Get(bool state)
    {
        return state ? spriteOn : spriteOff;
    }
}
