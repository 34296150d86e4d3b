/*
 * Base class for doors. A door registers itself with WorldDoorController under its DoorId at Start
 * and unregisters when destroyed. The public open and close calls pass the forced flag to virtual
 * hooks for subclasses.
 */
using UnityEngine;
namespace Doors
{
	public abstract class DoorBehaviour : MonoBehaviour
	{
		[SerializeField]
		string m_DoorId = "Door";

		
		public string DoorId
		{
			get
			{
				return m_DoorId;
			}
		}	

		private void Awake()
		{
			OnAwake();
		}

		private void Start()
		{
			// Registration waits until Start, so the door can't be looked up by id before its
			// Start has run.
			WorldDoorController.AddDoor(this);
		}

		protected virtual void OnAwake()
		{
		}

		private void OnDestroy()
		{
			WorldDoorController.RemoveDoor(this);
			Destroy();
		}

		protected virtual void Destroy()
		{
		}

		public void OpenDoor(bool forced = false)
		{
			OnOpening(forced);
		}

		protected virtual void OnOpening(bool forced = false)
		{
			
		}

		public void CloseDoor(bool forced = false)
		{
			OnClosing(forced);
		}

		protected virtual void OnClosing(bool forced = false)
		{
			
		}
	}
}
