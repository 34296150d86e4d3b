/*
 * Packs a mechanic mission's portal point and zombie spawn points into tagged packet elements, and
 * unpacks them into a root object with child transforms. The portal takes slot 0 under tag 1, and
 * the spawn points follow from slot 1.
 */
using UnityEngine;

namespace DailyMission
{
	[System.Serializable]
	public class PacketMechanic : Packet
	{
		public PacketMechanic() { }
		public PacketMechanic(PositionContainer cont) : base(cont.ZombieSpawnPoints.Length + 1)
		{
			Pack(cont);
		}

		void Pack(PositionContainer cont)
		{
			MechanicPositionsContainer positions = cont.ToMechanic();
			if (positions.Portal == null)
				Debug.LogError("Не выставлена точка портала");

			m_Packet[0] = new PacketElement(positions.Portal != null ? positions.Portal.position : TransUtil.V3Zero, 1);
			PackSpawnPoints(1, cont);
		}

		public override PositionContainer Unpack(Transform parent, int count)
		{
			if (m_Packet == null)
				return null;

			GrandmaPositionsContainer container = new GrandmaPositionsContainer();
			Transform root = new GameObject("MechanicPoint" + count.ToString()).transform;
			root.parent = parent;

			Transform child = new GameObject("Portal").transform;
			child.parent = root;
			child.position = PacketUtilities.FindFirstElement(m_Packet, 1).Position;
			container.Trash = child;

			// Only a packet longer than the single portal slot holds spawn points; otherwise the
			// container gets an empty array rather than null.
			if (m_Packet.Length > 1)
				container.ZombieSpawnPoints = UnpackSpawnPoints(root);
			else container.ZombieSpawnPoints = new Transform[0];

			return container;
		}
	}
}
