/*
 * Maps the serialized CharacterEventType enum onto the integer event type that the
 * AnimatorStateEvents base works with.
 */
using System;

// Official name: CharacterAnimStateEvents
public class CharacterAnimStateEvents : AnimatorStateEvents
{
    public CharacterEventAnimator CharacterEventType;

    protected override int LocalType
    {
        get
        {
            return (int)this.CharacterEventType;
        }
    }

    /// <summary>
    /// Copies the enum into Type whenever the Inspector changes it, keeping both in step.
    /// </summary>
    private void OnValidate()
    {
        this.Type = (int)this.CharacterEventType;
    }
}
