using UnityEngine;

/// <summary>
/// The class represents a script that makes the attached object look at a target object/point.
/// </summary>
public class MyTweenLookAt : MonoBehaviour
{
    /// <summary>
    /// The target object that this script is looking at.
    /// </summary>
    [SerializeField]
    private Transform target;

    /// <summary>
    /// The X freeze.
    /// </summary>
    [SerializeField]
    private bool freezeX;

    /// <summary>
    /// The Y freeze.
    /// </summary>
    [SerializeField]
    private bool freezeY;

    /// <summary>
    /// The Z freeze.
    /// </summary>
    [SerializeField]
    private bool freezeZ;

    /// <summary>
    /// The look up of the object.
    /// </summary>
    [SerializeField]
    private Vector3 lookUp = Vector3.up;

    /// <summary>
    /// This method is used to set the target object that this script is looking at.
    /// </summary>
    /// <param name="newTarg">The given target object.</param>
	public void SetTarget(Transform newTarg)
    {
        target = newTarg;
    }

    /// <summary>
    /// This method is called every frame.
    /// It makes the object look at the target.
    /// </summary>
    void Update()
    {
        // Transform's bool conversion is false for a destroyed target as well as null, so the
        // rotation holds its last value when the target goes away.
        if (target)
        {
            // When this object and the target share a position the direction is zero, and
            // LookRotation of a zero vector yields identity and logs a warning.
            LookAt(this.transform, target.position - this.transform.position, lookUp, freezeX, freezeY, freezeZ);
        }
    }

    /// <summary>
    /// This method make the object look at the direction.
    /// </summary>
    /// <param name="tr">The object to look at the direction.</param>
    /// <param name="dir">The direction to look at.</param>
    /// <param name="lkUp">The look up of the object.</param>
    /// <param name="frzX">The X freeze.</param>
    /// <param name="frzY">The Y freeze.</param>
    /// <param name="frzZ">The Z freeze.</param>
    private void LookAt(Transform tr, Vector3 dir, Vector3 lkUp = new Vector3(), bool frzX = false, bool frzY = false, bool frzZ = false)
    {
        //Daclare variable
        Quaternion tempQuaternion;

        //If the look up axis is Vector3.zero
        if (lookUp.sqrMagnitude < 0.00001f)
        {
            //Calculate the look rotation based on the direction only using the Quaternion.LookRotation method
            tempQuaternion = Quaternion.LookRotation(dir);
        }
        else
        {
            //Calculate the look rotation based on the direction and the look up using the Quaternion.LookRotation method
            tempQuaternion = Quaternion.LookRotation(dir, lkUp);
        }

        // Euler angles come back in 0..360, so a frozen axis is forced to 0 degrees in world space
        // rather than kept at the object's current angle.
        Vector3 euler = tempQuaternion.eulerAngles;

        // Zeroing an axis after conversion means the other two angles were computed with it
        // present, so the result can point away from the target when several axes tilt.
        tempQuaternion = Quaternion.Euler(frzX ? 0.0f : euler.x, frzY ? 0.0f : euler.y, frzZ ? 0.0f : euler.z);

        //Set the rotation of the object to the rotation with the frozen axes
        tr.rotation = tempQuaternion;
    }
}
