using UnityEngine;

public partial class MyTweenPositionImitation
{
    /// <summary>
    /// How far the reference has moved in its local space since Awake.
    /// </summary>
    private void GetRefLocalOffset(out Vector3 localOffset)
    {
        localOffset = reference.localPosition - startReferenceLocalPosition;
    }

    /// <summary>
    /// How far the reference has moved in world space since Awake.
    /// </summary>
    private void GetRefGlobalOffset(out Vector3 globalOffset)
    {
        globalOffset = reference.position - startReferenceGlobalPosition;
    }
}
