/*
 * Converts mission position containers into flat arrays of typed positions and back again. Each
 * subclass constructor sizes the array as its fixed points plus one slot per zombie spawn point.
 * It fills the fixed slots first with their own type codes, then appends the spawn points under
 * type 0 through PackSpawnPoints. Unpack reverses this by building a new GameObject hierarchy
 * under the given parent, finding each fixed point by its type code and recreating spawn
 * transforms from all type-0 elements. Missing transforms are logged and stored as Vector3.zero,
 * so the array layout stays intact.
 */
using System;
using UnityEngine;

namespace DailyMission
{
    /// <summary>
    /// Класс пакет. Это один из элементов на сцене, который упаковывается в компактный вид
    /// </summary>
    [Serializable]
    public class Packet
    {
        /// <summary>
        /// Layouts by subclass: Grandma is trash 1, car 2, then spawns. Mechanic is portal 1, then
        /// spawns. Creeper is car 1, teleport in 2, teleport out 3, then spawns. Every spawn uses
        /// type 0.
        /// </summary>
        [SerializeField]
        protected PacketElement[] m_Packet;

        /// <summary>
        /// DailyMissionPositions uses this parameterless form, through the new() constraint and
        /// Activator, and then fills it with SetPacket.
        /// </summary>
        public Packet() { }
        public Packet(int count)
        {
            m_Packet = new PacketElement[count];
        }

        /// <summary>
        /// По кол-ву пакетов указываем начало для каждого. (доменная перезагрузка)
        /// </summary>
        /// <param name="parent"></param>
        /// <returns></returns>
        public virtual PositionContainer Unpack(Transform parent, int count) { return null; }
        /// <summary>
        /// Returns the internal array itself, not a copy.
        /// </summary>
        public PacketElement[] GetPacket() { return m_Packet; }

        /// <summary>
        /// After this call, this packet refers to the same element array as the source, so a change
        /// through either one is seen by both.
        /// </summary>
        public void SetPacket(Packet packet)
        {
            m_Packet = new PacketElement[packet.GetPacket().Length];
            m_Packet = packet.GetPacket();
        }

        /// <summary>
        /// Writes one element per spawn point, starting at offset. A null point is logged and
        /// stored as zero with type 0, so the count still matches the size the constructor
        /// allocated. For example, a Grandma layout with 3 spawns has length 5 and spawns at
        /// indexes 2 to 4.
        /// </summary>
        protected void PackSpawnPoints(int offset, PositionContainer cont)
        {
            for (int i = 0; i < cont.ZombieSpawnPoints.Length; i++)
            {
                if (cont.ZombieSpawnPoints[i] == null)
                {
                    Debug.LogError("Не выставлена одна из точек спауна");
                }
                m_Packet[offset + i] = new PacketElement((cont.ZombieSpawnPoints[i] != null) ? cont.ZombieSpawnPoints[i].position : Vector3.zero, 0);
            }
        }

        protected Transform[] UnpackSpawnPoints(Transform parent)
        {
            // Type 0 marks zombie spawn points in every layout.
            PacketElement[] spawns = PacketUtilities.FindAllElements(m_Packet, 0); //zombie spawnspoints
            Transform[] spawnsPoint = new Transform[spawns != null ? spawns.Length : 0];
            // The SpawnPoints group object is created and parented before the null check, so it
            // exists even when no spawn elements are found.
            Transform newPoint = new GameObject("SpawnPoints").transform;
            newPoint.parent = parent;

            if (spawns == null) return spawnsPoint;

            Transform spawn;
            int count = 0;
            for (int i = 0; i < spawns.Length; i++)
            {
                // The objects are named Spawn1, Spawn2 and so on; count advances in step with i.
                spawn = new GameObject("Spawn" + (count + 1).ToString()).transform;
                spawn.parent = newPoint;
                spawn.position = spawns[count++].Position;
                spawnsPoint[i] = spawn;
            }
            return spawnsPoint;
        }
    }

    /// <summary>
    /// помощник для  миссии - Grandma
    /// </summary>
    [Serializable]
    public class PacketGrandma : Packet
    {
        public PacketGrandma() { }
        /// <summary>
        /// The array size is the spawn points plus two fixed slots, trash and car.
        /// </summary>
        public PacketGrandma(PositionContainer cont) : base(cont.ZombieSpawnPoints.Length + 2) { Pack(cont); }

        private void Pack(PositionContainer cont)
        {
            // The cast throws InvalidCastException if the container is not a Grandma container.
            GrandmaPositionsContainer pos = cont.ToGrandma();

            if (pos.Trash == null)
            {
                Debug.LogError("Не выставлена точка мусорки");
            }

            if (pos.CarPoint == null)
            {
                Debug.LogError("Не выставлена точка для автомобиля");
            }

            // The fixed slots are 0 and 1, and missing transforms are stored as zero.
            m_Packet[0] = new PacketElement((pos.Trash != null) ? pos.Trash.position : Vector3.zero, 1); //trash
            m_Packet[1] = new PacketElement((pos.CarPoint != null) ? pos.CarPoint.position : Vector3.zero, 2); //car


            PackSpawnPoints(2, cont);
        }

        public override PositionContainer Unpack(Transform parent, int count)
        {
            // A packet that was never filled through Pack or SetPacket unpacks to null.
            if (m_Packet == null) return null;
            GrandmaPositionsContainer pos = new GrandmaPositionsContainer();
            // count becomes the name suffix; DailyMissionPositions passes i + 1, which gives
            // GrandmaPoint1, GrandmaPoint2 and so on.
            Transform newPoint = new GameObject("GrandmaPoint" + count.ToString()).transform;
            newPoint.parent = parent;

            Transform point = new GameObject("Trash").transform;
            point.parent = newPoint;
            // Expects an element of type 1; without one, FindFirstElement returns null and
            // Position throws.
            point.position = PacketUtilities.FindFirstElement(m_Packet, 1).Position;
            pos.Trash = point;

            point = new GameObject("CarPoint").transform;
            point.parent = newPoint;
            point.position = PacketUtilities.FindFirstElement(m_Packet, 2).Position;
            pos.CarPoint = point;

            // A length above the two fixed slots means spawn elements exist. Otherwise the spawn
            // array is empty and no SpawnPoints group is created.
            if (m_Packet.Length > 2)
                pos.ZombieSpawnPoints = UnpackSpawnPoints(newPoint);
            else
                pos.ZombieSpawnPoints = new Transform[] { };

            return pos;
        }
    }

    /// <summary>
    /// помощник для  миссии - Mechanic
    /// </summary>
    [Serializable]
    public class PacketMechanic : Packet
    {
        public PacketMechanic() { }
        /// <summary>
        /// The array size is the spawn points plus one fixed slot for the portal.
        /// </summary>
        public PacketMechanic(PositionContainer cont) : base(cont.ZombieSpawnPoints.Length + 1) { Pack(cont); }

        void Pack(PositionContainer cont)
        {
            // The cast throws InvalidCastException if the container is not a Mechanic container.
            MechanicPositionsContainer pos = cont.ToMechanic();

            if (pos.Portal == null)
            {
                Debug.LogError("Не выставлена точка портала");
            }

            // The portal is stored at slot 0 with type 1, as zero if missing.
            m_Packet[0] = new PacketElement((pos.Portal != null) ? pos.Portal.position : Vector3.zero, 1);//exit

            PackSpawnPoints(1, cont);
        }

        public override PositionContainer Unpack(Transform parent, int count)
        {
            if (m_Packet == null) return null;
            // Like the Grandma case, but with a single Portal point found by type 1 under
            // MechanicPoint plus count.
            MechanicPositionsContainer pos = new MechanicPositionsContainer();
            Transform newPoint = new GameObject("MechanicPoint" + count.ToString()).transform;
            newPoint.parent = parent;

            Transform portal = new GameObject("Portal").transform;
            portal.parent = newPoint;
            portal.position = PacketUtilities.FindFirstElement(m_Packet, 1).Position;
            pos.Portal = portal;

            // Spawns exist only beyond the single fixed slot.
            if (m_Packet.Length > 1)
                pos.ZombieSpawnPoints = UnpackSpawnPoints(newPoint);
            else
                pos.ZombieSpawnPoints = new Transform[] { };

            return pos;
        }
    }

    /// <summary>
    /// помощник для  миссии - Creeper
    /// </summary>
    [Serializable]
    public class PacketCreeper : Packet
    {
        public PacketCreeper() { }
        /// <summary>
        /// The array size is the spawn points plus three fixed slots: car, teleport in and teleport
        /// out.
        /// </summary>
        public PacketCreeper(PositionContainer cont) : base(cont.ZombieSpawnPoints.Length + 3) { Pack(cont); }

        void Pack(PositionContainer cont)
        {
            // The cast throws InvalidCastException if the container is not a Creeper container.
            CreeperPositionsContainer pos = cont.ToCreeper();

            if (pos.TPOutPoint == null)
            {
                Debug.LogError("Не выставлена точка транспортера(выход)");
            }
            if (pos.TPInPoint == null)
            {
                Debug.LogError("Не выставлена точка транспортера(вход)");
            }
            if (pos.CarPoint == null)
            {
                Debug.LogError("Не выставлена точка машины");
            }

            // Type codes 1, 2 and 3 are matched by FindFirstElement in Unpack, so the codes here
            // and there must agree.
            m_Packet[0] = new PacketElement((pos.CarPoint != null) ? pos.CarPoint.position : Vector3.zero, 1);
            m_Packet[1] = new PacketElement((pos.TPInPoint != null) ? pos.TPInPoint.position : Vector3.zero, 2);
            m_Packet[2] = new PacketElement((pos.TPOutPoint != null) ? pos.TPOutPoint.position : Vector3.zero, 3);

            PackSpawnPoints(3, cont);
        }

        public override PositionContainer Unpack(Transform parent, int count)
        {
            if (m_Packet == null) return null;
            CreeperPositionsContainer pos = new CreeperPositionsContainer();
            // The group is named BomberPoint plus count.
            Transform newPoint = new GameObject("BomberPoint" + count.ToString()).transform;
            newPoint.parent = parent;

            Transform carPoint = new GameObject("CarPoint").transform;
            carPoint.parent = newPoint;
            carPoint.position = PacketUtilities.FindFirstElement(m_Packet, 1).Position;
            pos.CarPoint = carPoint;

            Transform inPoint = new GameObject("TPInPoint").transform;
            inPoint.parent = newPoint;
            inPoint.position = PacketUtilities.FindFirstElement(m_Packet, 2).Position;
            pos.TPInPoint = inPoint;

            Transform outPoint = new GameObject("TPOutPoint").transform;
            outPoint.parent = newPoint;
            outPoint.position = PacketUtilities.FindFirstElement(m_Packet, 3).Position;
            pos.TPOutPoint = outPoint;


            // Spawns exist only beyond the three fixed slots.
            if (m_Packet.Length > 3)
                pos.ZombieSpawnPoints = UnpackSpawnPoints(newPoint);
            else
                pos.ZombieSpawnPoints = new Transform[] { };

            return pos;
        }
    }
}
