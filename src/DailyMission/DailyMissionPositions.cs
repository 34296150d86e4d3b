using UnityEngine;
using System;

namespace DailyMission
{
    /// <summary>
    /// Контейнер позиций для миссий
    /// упаковывает позиции в компактные классы, которые можно сохранить в ресурсах
    /// и везде загружать по ходу игры
    /// !важно устанавливать все позиции только внутри PositionsContainers
    /// </summary>
    public class DailyMissionPositions : MonoSingleton<DailyMissionPositions>
    {
        [SerializeField]
        GrandmaPositionsContainer[] m_GrandmaPositions;
        [SerializeField]
        MechanicPositionsContainer[] m_MechanicPositions;
        [SerializeField]
        CreeperPositionsContainer[] m_CreeperPositions;

        [SerializeField]
        [HideInInspector]
        ArrayPackets[] m_PacketsAllTypes;

        public ArrayPackets[] GetAllArraysOfPackets()
        {
            return m_PacketsAllTypes;
        }

        /// <summary>
        /// упаковка всех контейнеров в необходимые пакеты
        /// </summary>
        [ContextMenu("Add To Pack All")]
        void AddToPackAll()
        {
            // One slot per MissionType value. Types that are not packed below stay null.
            ArrayPackets[] newPacket = new ArrayPackets[Enum.GetValues(typeof(MissionType)).Length];
            // Bomber missions use the Creeper containers.
            AddToPackNew(newPacket, (int)MissionType.Grandma, ref m_GrandmaPositions);
            AddToPackNew(newPacket, (int)MissionType.Mechanic, ref m_MechanicPositions);
            AddToPackNew(newPacket, (int)MissionType.Bomber, ref m_CreeperPositions);
            m_PacketsAllTypes = newPacket;
        }


        void AddToPackNew<T>(ArrayPackets[] newArray, int type, ref T[] cont) where T : PositionContainer
        {
            newArray[type] = new ArrayPackets();
            bool beginPacks = m_PacketsAllTypes != null && m_PacketsAllTypes.Length > type && m_PacketsAllTypes[type].Packets != null;

            // An empty container array keeps the existing packets. Otherwise the new ones are
            // appended after them.
            if (cont.Length == 0 && beginPacks)
            {
                newArray[type].Packets = m_PacketsAllTypes[type].Packets;
                return;
            }

            int oldPacketsCount = 0;
            if (beginPacks)
                oldPacketsCount = m_PacketsAllTypes[type].Packets.Length;


            // Old packets come first. For example, 3 stored plus 2 new gives 5, with the new ones
            // at indices 3 and 4.
            newArray[type].Packets = new Packet[oldPacketsCount + cont.Length];
            for (int i = 0; i < oldPacketsCount; i++)
                newArray[type].Packets[i] = m_PacketsAllTypes[type].Packets[i];

            for (int i = 0; i < cont.Length; i++)
            {
                newArray[type].Packets[i + oldPacketsCount] = cont[i].GetPacket();
                // Scene transforms are removed once packed, and the container array is emptied, so
                // packing the same data twice does not duplicate it.
                cont[i].DestroyContainerTransforms(transform);
            }

            cont = new T[0];
        }

        /// <summary>
        /// распаковка всех контейнеров из пакетов в массивы контейнеров
        /// </summary>
        [ContextMenu("Unpack All")]
        void UnpackAll()
        {
            UnpackElement<GrandmaPositionsContainer, PacketGrandma>((int)MissionType.Grandma, ref m_GrandmaPositions);
            UnpackElement<MechanicPositionsContainer, PacketMechanic>((int)MissionType.Mechanic, ref m_MechanicPositions);
            UnpackElement<CreeperPositionsContainer, PacketCreeper>((int)MissionType.Bomber, ref m_CreeperPositions);

            // Packets are dropped after unpacking. Positions then exist only as scene objects
            // until they are packed again.
            ClearPacks();
        }

        ///<summary>
        /// распаковка конкретного типа контейнера из пакета в массив этих контейнеров
        /// </summary>
        void UnpackElement<T1, T2> (int type, ref T1[] cont) where T1 : PositionContainer where T2 : Packet, new ()
        {
            // Throws if a type has no packets array.
            T1[] values = new T1[m_PacketsAllTypes[type].Packets.Length];

            for (int i = 0; i < m_PacketsAllTypes[type].Packets.Length; i++)
            {
                T2 packet = (T2)Activator.CreateInstance(typeof(T2));
                packet.SetPacket(m_PacketsAllTypes[type].Packets[i]);
                // The index is 1-based and used only in the created object names.
                values[i] = packet.Unpack(transform, i + 1) as T1;
            }

            cont = values;
        }

        /// <summary>
        /// очистка всех пакетов
        /// </summary>
        [ContextMenu("Clear Packs")]
        void ClearPacks()
        {
            m_PacketsAllTypes = null;
        }

        /// <summary>
        /// Получить количество позиций для миссии
        /// </summary>
        /// <param name="type">тип миссии дедушка/механик/бомбер</param>
        /// <returns>количество контейнеров в массиве</returns>
        public int GetCountPositions(MissionType type)
        {
            // Throws when nothing is packed or the type has no slot.
            return m_PacketsAllTypes[(int)type].Packets.Length;
        }

        /// <summary>
        /// Получить контейнер с позициями для запуска миссии
        /// </summary>
        /// <typeparam name="T">тип класса с позициями дедушка/механик/бомбер</typeparam>
        /// <param name="type">тип миссии дедушка/механик/бомбер</param>
        /// <param name="element"> элемент из массива, если не задан будет выбран рандомный</param>
        /// <returns>класс с позициями для запуска выбранной миссии</returns>
        public T GetPosition<T>(MissionType type, int element = -1) where T : PositionsAtPacket, new()
        {
            Packet[] packs = m_PacketsAllTypes[(int)type].Packets;

            // Returns null when there are no positions or the index is too large.
            if (packs.Length <= 0 || element >= packs.Length) return null;
            // A negative element picks a random packet.
            if (element < 0) element = MasterScript.rand.Next(0, packs.Length);

            T position = (T)Activator.CreateInstance(typeof(T));
            position.SetPacket(packs[element]);

            return position;
        }
    }
}
