using System;


namespace DailyMission
{
    /// <summary>
    /// Класс для упаковки пакетов.
    /// </summary>
    [Serializable]
    public class ArrayPackets
    {
        /// <summary>
        /// Index matches the MissionType value cast to int.
        /// </summary>
        public Packet[] Packets;
    }
}
