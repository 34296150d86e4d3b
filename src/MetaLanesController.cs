/*
 * Keeps the scene's lane graph behind a static instance. Awake publishes the instance, resolves
 * each lane link's index to its LaneController object and records the lane count that the search
 * loops read, so GetClosestPoint needs Awake to have run. GetClosestPoint scans every point of
 * every lane for the one nearest a position. InitSpawnQuads takes the x and z bounds of all lane
 * points and sizes a grid whose cell size is the walker spawn radius.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
public sealed class MetaLanesController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so when several instances exist the last one to wake is kept.
    /// </summary>
    public static MetaLanesController I;

    [HideInInspector]
    public LaneController[] lanes;
    [HideInInspector]
    public int CountLanes;

    [HideInInspector]
    public Vector3[] SpawnQuads;
    [HideInInspector]
    public int CountSpawnQuads;

    [NonSerialized]
    public List<Transform> points;

    #region Методы
    private void Awake()
    {
        I = this;
        InitLanes();
    }

    /// <summary>
    /// Finds the x and z bounds of every lane point, then allocates one entry per grid cell; the y
    /// of the points plays no part.
    /// </summary>
    private void InitSpawnQuads()
    {
        float max = float.MinValue;
        float max2 = float.MinValue;
        float min = float.MaxValue;
        float min2 = float.MaxValue;

        Vector3 vecTemp = TransUtil.V3Zero;

        LaneController curLC;
        for (int i = CountLanes - 1; i >= 0; i--)
        {
            curLC = lanes[i];
            for (int i2 = curLC.CountPoints - 1; i2 >= 0; i2--)
            {
                vecTemp = curLC.points[i2];

                if (vecTemp.x > max)
                {
                    max = vecTemp.x;
                }
                if (vecTemp.x < min)
                {
                    min = vecTemp.x;
                }

                if (vecTemp.z > max2)
                {
                    max2 = vecTemp.z;
                }
                if (vecTemp.z < min2)
                {
                    min2 = vecTemp.z;
                }
            }
        }

        // Reads WalkerMetaController.I, which must exist when this runs.
        float distToQuad = WalkerMetaController.I.MaxRadiusSpawn;

        // Example: x from 0 to 25 with a radius of 10 gives (int)2.5 + 1 = 3 columns.
        int countX = (int)((max - min) / distToQuad) + 1;
        int countZ = (int)((max2 - min2) / distToQuad) + 1;

        CountSpawnQuads = countX * countZ;

        SpawnQuads = new Vector3[CountSpawnQuads];

        vecTemp.x = min;
        for (int i = 0; i < countX; i++)
        {
            vecTemp.z = min2;
            #region

            vecTemp.x += distToQuad * i;
            for (int i2 = 0; i2 < countZ; i2++)
            {
                vecTemp.z += distToQuad * i2;
                SpawnQuads[i] = vecTemp;
            }
            #endregion
        }
    }

    private void InitLanes()
    {
        LaneController curLC;
        LaneController.LaneToLane curLTL;

        // NumTargetLane indexes lanes directly, so an index outside the array throws during Awake.
        for (int i = lanes.Length - 1; i >= 0; i--)
        {
            curLC = lanes[i];

            for (int i2 = curLC.lanesFromStart.Length - 1; i2 >= 0; i2--)
            {
                curLTL = curLC.lanesFromStart[i2];
                curLTL.targetLane = lanes[curLTL.NumTargetLane];
            }
            for (int i2 = curLC.lanesFromEnd.Length - 1; i2 >= 0; i2--)
            {
                curLTL = curLC.lanesFromEnd[i2];
                curLTL.targetLane = lanes[curLTL.NumTargetLane];
            }
        }
        // Set after the link pass; GetClosestPoint and InitSpawnQuads read this count.
        CountLanes = lanes.Length;
    }
    #endregion

    #region RELEASE
    public LaneController LaneByPoint(Transform point)
    {
        return null;
    }
    public LaneController LaneByPoint(Vector3 point)
    {
        return null;
    }

    public LaneController RandomLane(LaneController zzz)
    {
        return null;
    }

    /// <summary>
    /// Nearest lane point to pFrom by brute force; returns the point index and gives the lane
    /// through _lane.
    /// </summary>
    public int GetClosestPoint(Vector3 pFrom, out LaneController _lane)
    {
        int numLane = 0;
        int numPoint = 0;

        // Squared distances are compared, so no square root is needed.
        float nowDist = float.MaxValue;
        {
            float localDist;

            Vector3 pTarget;
            LaneController curLane;

            for (int i = CountLanes - 1; i >= 0; i--)
            {
                curLane = lanes[i];

                for (int iPoint = curLane.CountPoints - 1; iPoint >= 0; iPoint--)
                {
                    pTarget = curLane.points[iPoint];

                    localDist = (pTarget.x - pFrom.x) * (pTarget.x - pFrom.x) +
                                (pTarget.y - pFrom.y) * (pTarget.y - pFrom.y) +
                                (pTarget.z - pFrom.z) * (pTarget.z - pFrom.z);

                    // Strict less-than keeps the first point found at equal distance; because the
                    // scan runs backward, that is the one with the highest lane and point index.
                    if (localDist < nowDist)
                    {
                        nowDist = localDist;
                        numLane = i;
                        numPoint = iPoint;
                    }
                }
            }
        }
        // If no point was found, this falls back to lane 0 and point 0.
        _lane = lanes[numLane];

        return numPoint;
    }
    public Vector3 GetNearPoint(Transform zzz)
    {
        return Vector3.zero;
    }
    public Transform GetNearPoint(Transform zzz, float yyy)
    {
        return null;
    }
    #endregion
}
