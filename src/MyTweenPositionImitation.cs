using UnityEngine;

/// <summary>
/// The class represents a script that imitates the position of a reference game object/object by offsetting itself.
/// </summary>
public partial class MyTweenPositionImitation : MonoBehaviour
{
    /// <summary>
    /// The reference game object/object to imitate the position of.
    /// </summary>
    public Transform reference;

    /// <summary>
    /// The enum for offsets the position: LocalPosition, GlobalPosition.
    /// </summary>
    public enum PositionType
    {
        LocalPosition,
        GlobalPosition
    }

    /// <summary>
    /// The enum for the current position type of the reference.
    /// </summary>
    public PositionType currentPositionTypeOfReference;

    /// <summary>
    /// The enum for the current position type of this script.
    /// </summary>
    public PositionType currentPositionTypeOfThis;

    /// <summary>
    /// Do we do the offset by setting it in a same position 
    /// or the offset by adding the reference offset to the orginal position
    /// </summary>
    public bool samePosition;

    /// <summary>
    /// Freezes the position on the X axis at its starting value
    /// </summary>
    public bool freezeX;

    /// <summary>
    /// Freezes the position on the Y axis at its starting value
    /// </summary>
    public bool freezeY;

    /// <summary>
    /// Freezes the position on the Z axis at its starting value
    /// </summary>
    public bool freezeZ;

    private Vector3 startReferenceGlobalPosition;
    private Vector3 startReferenceLocalPosition;

    private Vector3 startThisGlobalPosition;
    private Vector3 startThisLocalPosition;

    private Vector3 offset;

    /// <summary>
    /// This method is called when the script instance is being loaded.
    /// It sets the initial positions of the reference and this object.
    /// </summary>
    void Awake()
    {
        // reference must be assigned before Awake; otherwise this throws and none of the start
        // values are recorded.
        startReferenceLocalPosition = reference.localPosition;
        startReferenceGlobalPosition = reference.position;

        // Start values are recorded once, so moving this object by other means later is
        // overwritten by the next Update.
        startThisLocalPosition = this.transform.localPosition;
        startThisGlobalPosition = this.transform.position;
    }

    /// <summary>
    /// This method is called every frame.
    /// It updates the position of this object based on the offset and the position type of the reference and this object.
    /// </summary>
    void Update()
    {
        //Get the position type of the reference
        switch (currentPositionTypeOfReference)
        {
            case PositionType.LocalPosition:
                //Get the local offset of the reference
                GetRefLocalOffset(out offset);

                //Get the position type of this object
                switch (currentPositionTypeOfThis)
                {
                    case PositionType.LocalPosition:
                        //Set the local offset of this object
                        SetThisLocalOffset(offset);
                        // A local offset applied to a global position, or the reverse, adds
                        // vectors from different spaces; they agree only when the parents have no
                        // transform.
                        break;
                    case PositionType.GlobalPosition:
                        //Set the global offset of this object
                        SetThisGlobalOffset(offset);
                        break;
                }
                break;
            case PositionType.GlobalPosition:
                //Get the global offset of the reference
                GetRefGlobalOffset(out offset);

                //Get the position type of this object
                switch (currentPositionTypeOfThis)
                {
                    case PositionType.LocalPosition:
                        //Set the local offset of this object
                        SetThisLocalOffset(offset);
                        break;
                    case PositionType.GlobalPosition:
                        //Set the global offset of this object
                        SetThisGlobalOffset(offset);
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// This method sets the local position of this object by the given offset.
    /// It checks if the samePosition flag is true or false and adds or replaces the offset to the original position.
    /// It also checks if the freezeX, freezeY, or freezeZ flags are true and keeps the corresponding axis at its starting value.
    /// </summary>
    /// <param name="localOffset">The given local offset.</param>
    private void SetThisLocalOffset(Vector3 localOffset)
    {
        if (samePosition)
        {
            // With samePosition the offset is used as an absolute position, so this object lands
            // at the reference's displacement, not at the reference itself.
            this.transform.localPosition = new Vector3(!freezeX ? localOffset.x : startThisLocalPosition.x,
             !freezeY ? localOffset.y : startThisLocalPosition.y,
             !freezeZ ? localOffset.z : startThisLocalPosition.z);
        }
        else
        {
            // Example: start (1,0,0) with offset (0,2,0) gives (1,2,0); a frozen axis keeps its
            // start value and ignores the offset.
            this.transform.localPosition = new Vector3(!freezeX ? startThisLocalPosition.x + localOffset.x : startThisLocalPosition.x,
             !freezeY ? startThisLocalPosition.y + localOffset.y : startThisLocalPosition.y,
             !freezeZ ? startThisLocalPosition.z + localOffset.z : startThisLocalPosition.z);
        }
    }


    /// <summary>
    /// This method sets the global position of this object by the given offset.
    /// It checks if the samePosition flag is true or false and adds or replaces the offset to the original position.
    /// It also checks if the freezeX, freezeY, or freezeZ flags are true and keeps the corresponding axis at its starting value.
    /// </summary>
    /// <param name="globalOffset">The given global offset.</param>
    private void SetThisGlobalOffset(Vector3 globalOffset)
    {
        if (samePosition)
        {
            // Frozen axes keep the recorded start world position even while other axes follow the
            // offset.
            this.transform.position = new Vector3(!freezeX ? globalOffset.x : startThisGlobalPosition.x,
            !freezeY ? globalOffset.y : startThisGlobalPosition.y,
            !freezeZ ? globalOffset.z : startThisGlobalPosition.z);
        }
        else
        {
            this.transform.position = new Vector3(!freezeX ? startThisGlobalPosition.x + globalOffset.x : startThisGlobalPosition.x,
            !freezeY ? startThisGlobalPosition.y + globalOffset.y : startThisGlobalPosition.y,
            !freezeZ ? startThisGlobalPosition.z + globalOffset.z : startThisGlobalPosition.z);
        }
    }
}
