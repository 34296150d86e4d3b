/*
 * Reads positions back out of a packet by element tag without creating scene objects. The base
 * class returns the tag-0 elements as spawn positions, and each subclass maps its fixed tags to
 * named getters. For creepers and mechanics these match the tags the packers assign. SetPacket
 * must be called first, because every getter dereferences the stored packet.
 */
using UnityEngine;

namespace DailyMission
{
	public class PositionsAtPacket
	{
		protected Packet m_Packet;
		public PositionsAtPacket() { }

		public Vector3[] GetSpawns()
		{
			PacketElement[] spawns = PacketUtilities.FindAllElements(m_Packet.GetPacket(), 0);
			// Returns null whenever the lookup does; otherwise copies each element's Position,
			// keeping the lookup's order.
			if (spawns == null)
				return null;

			Vector3[] list = new Vector3[spawns.Length];
			for (int i = 0; i < spawns.Length; i++)
			{
				list[i] = spawns[i].Position;
			}
			return list;
		}

		public void SetPacket(Packet packet)
		{
			m_Packet = packet;
		}
	}

	public class GrandmaPositionsAtPacket : PositionsAtPacket
	{
		public GrandmaPositionsAtPacket() { }

		public Vector3 GetTrash()
		{
			return PacketUtilities.FindFirstElement(m_Packet.GetPacket(), 1).Position;
		}

		public Vector3 GetCarPoint()
		{
			return PacketUtilities.FindFirstElement(m_Packet.GetPacket(), 2).Position;
		}
	}

	public class MechanicPositionsAtPacket : PositionsAtPacket
	{
		public MechanicPositionsAtPacket() { }

		public Vector3 GetPortal()
		{
			return PacketUtilities.FindFirstElement(m_Packet.GetPacket(), 1).Position;
		}
	}

	public class CreeperPositionsAtPacket : PositionsAtPacket
	{
		public CreeperPositionsAtPacket() { }

		public Vector3 GetCarPoint()
		{
			return PacketUtilities.FindFirstElement(m_Packet.GetPacket(), 1).Position;
		}

		public Vector3 GetInTeleportPoint()
		{
			return PacketUtilities.FindFirstElement(m_Packet.GetPacket(), 2).Position;
		}

		public Vector3 GetOutTeleportPoint()
		{
			return PacketUtilities.FindFirstElement(m_Packet.GetPacket(), 3).Position;
		}
	}
}
