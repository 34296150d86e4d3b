/*
 * Holds a lane used by walkers as a point list, with links from each end to a target lane and
 * point.
 */
using System;
using UnityEngine;

[Serializable]
public class LaneController
{
    public Vector3[] points;
    public short CountPoints;

    public int ID;

    public LaneToLane[] lanesFromStart;
    public LaneToLane[] lanesFromEnd;

    [Serializable]
    public class LaneToLane
    {
        public short NumTargetLane;
        public short NumTargetPoint;
        /// <summary>
        /// Filled from NumTargetLane by MetaLanesController.InitLanes.
        /// </summary>
        [NonSerialized]
        public LaneController targetLane;
        public Rule rule;
    }
}
