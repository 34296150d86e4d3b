/*
 * Makes this object track a target's world position and rotation every frame, per axis as the copy
 * flags choose. When all three axes of a kind are set, the target's value is copied whole.
 * Otherwise the unchecked axes keep the values captured in Awake, and only the checked ones are
 * overwritten.
 */
using UnityEngine;

public class FollowTargetInUpdate : MonoBehaviour
{
	public bool CopyPosX;

	public bool CopyPosZ;

	public bool CopyPosY;

	public bool CopyRotX;

	public bool CopyRotY;

	public bool CopyRotZ;

	public Transform Target;

	private Transform thisTrans;

	private Vector3 pos;

	private Vector3 rot;

	private void Awake()
	{
		thisTrans = base.transform;
		pos = thisTrans.position;
		rot = thisTrans.eulerAngles;
	}

	private void Update()
	{
		if (CopyPosX && CopyPosY && CopyPosZ)
		{
			thisTrans.position = Target.position;
		}
		else if (CopyPosX || CopyPosY || CopyPosZ)
		{
			Vector3 position = Target.position;
			if (CopyPosX)
			{
				pos.x = position.x;
			}
			if (CopyPosY)
			{
				pos.y = position.y;
			}
			if (CopyPosZ)
			{
				pos.z = position.z;
			}
			thisTrans.position = pos;
		}
		if (CopyRotX && CopyRotY && CopyRotZ)
		{
			thisTrans.rotation = Target.rotation;
		}
		else if (CopyRotX || CopyRotY || CopyRotZ)
		{
			// Partial rotation goes through Euler angles, so each copied axis takes the target's
			// angle as Unity reports it.
			Vector3 eulerAngles = Target.eulerAngles;
			if (CopyRotX)
			{
				rot.x = eulerAngles.x;
			}
			if (CopyRotY)
			{
				rot.y = eulerAngles.y;
			}
			if (CopyRotZ)
			{
				rot.z = eulerAngles.z;
			}
			thisTrans.eulerAngles = rot;
		}
	}
}
