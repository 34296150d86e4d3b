using UnityEngine;

/// <summary>
/// Turns this object about the world up axis while a finger or the mouse drags across the screen,
/// Speed degrees per pixel of horizontal drag; a drag to the right turns it counterclockwise seen
/// from above, so the side facing the viewer follows the finger.
/// </summary>
public class RotateObjectOnPlace : MonoBehaviour
{
    [SerializeField]
    private float Speed = 0.5f;

    private bool dragging;
    private Vector2 lastPos;

    private void OnDisable()
    {
        dragging = false;
    }

    private void Update()
    {
        bool down;
        Vector2 pos;
        if (Input.touchCount > 0)
        {
            Touch touch = Input.GetTouch(0);
            down = touch.phase != TouchPhase.Ended && touch.phase != TouchPhase.Canceled;
            pos = touch.position;
        }
        else
        {
            down = Input.GetMouseButton(0);
            pos = Input.mousePosition;
        }

        if (down && dragging)
        {
            transform.Rotate(0f, (lastPos.x - pos.x) * Speed, 0f, Space.World);
        }
        dragging = down;
        lastPos = pos;
    }
}
