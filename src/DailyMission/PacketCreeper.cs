/*
 * Packs a creeper mission's positions into an array of tagged elements and rebuilds them as scene
 * transforms. Pack puts the car point under tag 1, the inward teleport under tag 2 and the outward
 * teleport under tag 3 in slots 0 to 2. It then passes 3 to the base class's spawn-point packing
 * as the first free slot. Unpack creates a numbered root object under the given parent, with one
 * child per fixed point placed by tag lookup and the spawn points beneath it.
 */
using UnityEngine;

namespace DailyMission
{
	[System.Serializable]
	public class PacketCreeper : Packet
	{
		public PacketCreeper() { }
		/// <summary>
		/// Sizes the array as three fixed slots plus one per zombie spawn point, so 4 spawn points
		/// give 7 slots.
		/// </summary>
		public PacketCreeper(PositionContainer cont) : base(cont.ZombieSpawnPoints.Length + 3)
		{
			Pack(cont);
		}

		void Pack(PositionContainer cont)
		{
			CreeperPositionsContainer positions = cont.ToCreeper();
			if (positions.TPInPoint == null)
				Debug.LogError("Не выставлена точка телепорта внутрь");
			if (positions.CarPoint == null)
				Debug.LogError("Не выставлена точка для автомобиля");
			if (positions.TPOutPoint == null)
				Debug.LogError("Не выставлена точка телепорта наружу");

			// A missing point is logged above and stored as TransUtil.V3Zero, so each fixed slot
			// always gets an element.
			m_Packet[0] = new PacketElement(positions.CarPoint != null ? positions.CarPoint.position : TransUtil.V3Zero, 1);
			m_Packet[1] = new PacketElement(positions.TPInPoint != null ? positions.TPInPoint.position : TransUtil.V3Zero, 2);
			m_Packet[2] = new PacketElement(positions.TPOutPoint != null ? positions.TPOutPoint.position : TransUtil.V3Zero, 3);
			PackSpawnPoints(3, cont);
		}

		public override PositionContainer Unpack(Transform parent, int count)
		{
			if (m_Packet == null)
				return null;

			CreeperPositionsContainer container = new CreeperPositionsContainer();
			Transform root = new GameObject("CreeperPoint" + count.ToString()).transform;
			root.parent = parent;

			Transform child = new GameObject("TPInPoint").transform;
			child.parent = root;
			// Positions come from a lookup by tag, not by slot index, so the children can be
			// created in a different order from the packing.
			child.position = PacketUtilities.FindFirstElement(m_Packet, 2).Position;
			container.TPInPoint = child;

			child = new GameObject("CarPoint").transform;
			child.parent = root;
			child.position = PacketUtilities.FindFirstElement(m_Packet, 1).Position;
			container.CarPoint = child;

			child = new GameObject("TPOutPoint").transform;
			child.parent = root;
			child.position = PacketUtilities.FindFirstElement(m_Packet, 3).Position;
			container.TPOutPoint = child;

			if (m_Packet.Length > 3)
				container.ZombieSpawnPoints = UnpackSpawnPoints(root);
			else container.ZombieSpawnPoints = new Transform[0];

			return container;
		}
	}
}
