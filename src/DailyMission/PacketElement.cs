/*
 * Defines the serializable unit of packed layout data, a world position tagged with an integer
 * type code, along with static lookups over arrays of these units.
 */
using System;
using UnityEngine;

namespace DailyMission
{
    [Serializable]
    public class PacketElement
    {
        public Vector3 Position;
        public int Type;

        public PacketElement(Vector3 position, int type)
        {
            Position = position;
            Type = type;
        }
    }

    public class PacketUtilities
    {
        /// <summary>
        /// Returns the first element with the type code, or null when there is none.
        /// </summary>
        public static PacketElement FindFirstElement(PacketElement[] packet, int type)
        {
            for (int i = 0; i < packet.Length; i++)
            {
                if (packet[i].Type == type)
                    return packet[i];
            }

            return null;
        }

        public static PacketElement[] FindAllElements(PacketElement[] packet, int type)
        {
            System.Collections.Generic.List<PacketElement> values = new System.Collections.Generic.List<PacketElement>();

            for (int i = 0; i < packet.Length; i++)
            {
                if (packet[i].Type == type)
                    values.Add(packet[i]);
            }

            // Returns null rather than an empty array when nothing matches, so callers must check;
            // UnpackSpawnPoints does.
            if (values.Count == 0) return null;

            PacketElement[] matches = new PacketElement[values.Count];
            values.CopyTo(matches);

            return matches;
        }
    }
}
