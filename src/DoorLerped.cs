/*
 * Moves a door transform between two marker transforms, blending position, rotation and local
 * scale over time along an animation curve. OpenDoor and CloseDoor first set the state to Opening
 * or Closing and then restart the single MoveDoor coroutine, which reads that state to pick its
 * target. Because of this, a call made mid-move reverses the door from its current pose. When
 * MoveDoor finishes it snaps the door to the target and sets Open or Close. RotationProgress and
 * InverseLerp measure how far along the path the door already is.
 */
using System.Collections;
using UnityEngine;

public class DoorLerped : MonoBehaviour
{
	private enum State
	{
		Close,
		Closing,
		Open,
		Opening
	}

	[SerializeField]
	private Transform doorObj;

	[SerializeField]
	private Transform doorClosed;

	[SerializeField]
	private Transform doorOpened;

	public float doorTime = 5f;

	[SerializeField]
	private AnimationCurve doorCurve = AnimationCurve.Linear(0f, 0f, 1f, 1f);

	public System.Action OnOpenStart;

	public System.Action OnOpenEnd;

	public System.Action OnCloseStart;

	public System.Action OnCloseEnd;

	private Coroutine DoorMovement;

	/// <summary>
	/// Starts as Close, the enum's first value, so a fresh door counts as closed wherever doorObj
	/// sits.
	/// </summary>
	private State state;

	public bool isOpen => state == State.Open;

	[ContextMenu("OpenDoor")]
	public void OpenDoor()
	{
		if (state == State.Open || state == State.Opening)
		{
			return;
		}
		// Set before the coroutine starts because MoveDoor reads it to choose the open target.
		state = State.Opening;
		if (OnOpenStart != null)
		{
            OnOpenStart();
		}
		if (DoorMovement != null)
		{
			// Stopping the running move lets the new coroutine start from wherever the door is
			// now.
			StopCoroutine(DoorMovement);
		}
		DoorMovement = StartCoroutine(MoveDoor());
	}

	[ContextMenu("CloseDoor")]
	public void CloseDoor()
	{
		if (state == State.Close || state == State.Closing)
		{
			return;
		}
		state = State.Closing;
		if (OnCloseStart != null)
		{
            OnCloseStart();
		}
		if (DoorMovement != null)
		{
			StopCoroutine(DoorMovement);
		}
		// When the object is inactive no coroutine starts and the state stays Closing, so a later
		// CloseDoor returns early.
		if (base.gameObject.activeInHierarchy)
		{
			DoorMovement = StartCoroutine(MoveDoor());
		}
	}

	private IEnumerator MoveDoor()
	{
		bool open = state == State.Opening;
		Vector3 stPos = doorObj.position;
		Vector3 stSca = doorObj.localScale;
		Quaternion stRot = doorObj.rotation;
		Vector3 enPos = open ? doorOpened.position : doorClosed.position;
		Vector3 enSca = open ? doorOpened.localScale : doorClosed.localScale;
		Quaternion enRot = open ? doorOpened.rotation : doorClosed.rotation;
		// Channels already at the target are skipped in the loop, and in the progress measure they
		// count as complete.
		bool chPos = doorObj.position != enPos;
		bool chRot = doorObj.rotation != enRot;
		bool chSca = doorObj.localScale != enSca;
		float timePassed = 0f;
		// Duration is shortened by progress already made, so reversing a door halfway takes about
		// half of doorTime; rotation is counted in that progress by angle.
		float timeCap = doorTime - doorTime * ((!open) ? Mathf.Min(chPos ? InverseLerp(doorOpened.position, doorClosed.position, doorObj.position) : 1f, chRot ? RotationProgress(doorOpened.rotation, doorClosed.rotation, doorObj.rotation) : 1f, chSca ? InverseLerp(doorOpened.localScale, doorClosed.localScale, doorObj.localScale) : 1f, 1f) : Mathf.Min(chPos ? InverseLerp(doorClosed.position, doorOpened.position, doorObj.position) : 1f, chRot ? RotationProgress(doorClosed.rotation, doorOpened.rotation, doorObj.rotation) : 1f, chSca ? InverseLerp(doorClosed.localScale, doorOpened.localScale, doorObj.localScale) : 1f, 1f));
		while (timePassed < timeCap)
		{
			// Time advances after the yield, so the last ratio can exceed 1, which Lerp clamps;
			// when timeCap is zero or less the loop is skipped and the door snaps.
			yield return null;
			timePassed += TimeManager.TimeDeltaTime;
			if (chPos)
			{
				doorObj.position = Vector3.Lerp(stPos, enPos, doorCurve.Evaluate(timePassed / timeCap));
			}
			if (chRot)
			{
				doorObj.rotation = Quaternion.Lerp(stRot, enRot, doorCurve.Evaluate(timePassed / timeCap));
			}
			if (chSca)
			{
				doorObj.localScale = Vector3.Lerp(stSca, enSca, doorCurve.Evaluate(timePassed / timeCap));
			}
		}
		doorObj.position = enPos;
		doorObj.rotation = enRot;
		doorObj.localScale = enSca;
		state = (open ? State.Open : State.Close);
	}

	private float RotationProgress(Quaternion from, Quaternion to, Quaternion value)
	{
		float total = Quaternion.Angle(from, to);
		// Gives the fraction of the angle covered: with 90° in total and value 30° from the
		// target, the result is 1 - 30/90 ≈ 0.67. It returns 0 when from equals to.
		return (total == 0f) ? 0f : (1f - Quaternion.Angle(value, to) / total);
	}

	private float InverseLerp(Vector3 a, Vector3 b, Vector3 value)
	{
		b.x -= a.x;
		b.y -= a.y;
		b.z -= a.z;
		value.x -= a.x;
		value.y -= a.y;
		value.z -= a.z;
		float sqrLength = b.x * b.x + b.y * b.y + b.z * b.z;
		// Unclamped projection of value onto a→b: with a=(0,0,0), b=(2,0,0) and value=(1,5,0) the
		// result is 2/4 = 0.5. Points behind a give negative values, and a zero-length segment
		// gives 0.
		return (!(sqrLength == 0f)) ? ((value.x * b.x + value.y * b.y + value.z * b.z) / sqrLength) : 0f;
	}
}
