/*
 * Holds per-waypoint speed, braking and check-radius settings as plain fields.
 */
using UnityEngine;

public class WayPointInfo : MonoBehaviour
{
	public float maxSpeed;

	public bool trackEnd;

	public float brakeBeforeTurn;

	public float radiusCheckPoint = -1f;
}
