/*
 * A door that snaps a list of transforms to stored open or closed poses. Only forced calls act;
 * non-forced opening and closing leave every transform unchanged. Each entry chooses on its own
 * whether its local position, rotation and scale are applied.
 */
using UnityEngine;
namespace Doors
{
	public class GateControl : DoorBehaviour
	{
		[SerializeField]
		Door[] m_Doors;
		protected override void OnOpening(bool forced = false)
		{
			if (forced)
			{
				for (int i = 0; i < m_Doors.Length; i++)
				{
					var tempDoor = m_Doors[i];
					// Entries without a transform are skipped.
					if (tempDoor.doorTR != null)
					{
						if (tempDoor.usePos)
						{
							tempDoor.doorTR.localPosition = tempDoor.openClosePos.open;
						}
						if (tempDoor.useRot)
						{
							// Rotation is stored as Euler angles in degrees and converted on each
							// call.
							tempDoor.doorTR.localRotation = Quaternion.Euler( tempDoor.openCloseRot.open);
						}
						if (tempDoor.useScale)
						{
							tempDoor.doorTR.localScale = tempDoor.openCloseScale.open;
						}
					}
				}
				return;
			}
		}
		protected override void OnClosing(bool forced = false)
		{
			if (forced)
			{
				for (int i = 0; i < m_Doors.Length; i++)
				{
					var tempDoor = m_Doors[i];
					if (tempDoor.doorTR != null)
					{
						if (tempDoor.usePos)
						{
							tempDoor.doorTR.localPosition = tempDoor.openClosePos.close;
						}
						if (tempDoor.useRot)
						{
							tempDoor.doorTR.localRotation = Quaternion.Euler( tempDoor.openCloseRot.close);
						}
						if (tempDoor.useScale)
						{
							tempDoor.doorTR.localScale = tempDoor.openCloseScale.close;
						}
					}
				}
				return;
			}
		}

		/// <summary>
		/// One moving part: its transform, which of its three channels to set, and the open and
		/// closed value for each channel.
		/// </summary>
		[System.Serializable]
		class Door
		{
			public string name = string.Empty;
			public Transform doorTR;
			public bool usePos;
			public bool useRot;
			public bool useScale;
			public OpenCloseV3 openClosePos = new OpenCloseV3();
			public OpenCloseV3 openCloseRot = new OpenCloseV3();
			public OpenCloseV3 openCloseScale = new OpenCloseV3();
		}

		/// <summary>
		/// The open and closed value for one channel; for rotation these are Euler angles.
		/// </summary>
		[System.Serializable]
		struct OpenCloseV3
		{
			public Vector3 open;
			public Vector3 close;
		}
	}
}
