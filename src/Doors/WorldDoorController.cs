/*
 * Keeps a static registry from door ids to doors so other code can open or close a door by its id.
 * Doors add themselves on Start and remove themselves on destroy. The first door registered under
 * an id is kept, and later doors with the same id are ignored. Open and close return false when
 * the singleton is unavailable or the id is unknown.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Doors
{
	public class WorldDoorController : MonoSingleton<WorldDoorController>
	{
		/// <summary>
		/// Static, so it is shared by every instance; the singleton's Destroy hook empties it.
		/// </summary>
		static Dictionary<string, DoorBehaviour> m_Doors = new Dictionary<string,DoorBehaviour>(10);
		public static void AddDoor(DoorBehaviour door)
		{
			if (door == null || m_Doors.ContainsKey(door.DoorId))
				return;

			m_Doors.Add(door.DoorId, door);
		}

		public static void RemoveDoor(DoorBehaviour door)
		{
			if (door == null)
				return;
			
			// Removes the entry only when it is this door, so a refused duplicate leaves it.
			DoorBehaviour registered;
			if (m_Doors.TryGetValue(door.DoorId, out registered) && registered == door)
				m_Doors.Remove(door.DoorId);
		}
		
		protected override void Destroy()
		{
			m_Doors.Clear();
		}

		public static bool OpenDoor(string doorId, bool instantly = false)
		{
			if (!MonoSingleton<WorldDoorController>.Can)
				return false;

			DoorBehaviour behaviour;
			// Dictionary.TryGetValue throws ArgumentNullException on a null doorId.
			var ret = m_Doors.TryGetValue(doorId, out behaviour);
			if (ret)
			{
				behaviour.OpenDoor(instantly);
			}
			return ret;
		}

		public static bool CloseDoor(string doorId, bool instantly = false)
		{
			if (!MonoSingleton<WorldDoorController>.Can)
				return false;

			DoorBehaviour behaviour;
			var ret = m_Doors.TryGetValue(doorId, out behaviour);
			if (ret)
			{
				behaviour.CloseDoor(instantly);
			}
			return ret;
		}
	}
}
