/*
 * Orders RaycastHit values by ascending distance, with one shared instance in CompareByDistance
 * for sorting hits nearest first.
 */
using System.Collections.Generic;
using UnityEngine;

public class HitsUtility : IComparer<RaycastHit>
{
    public static IComparer<RaycastHit> CompareByDistance;

    static HitsUtility()
    {
        CompareByDistance = new HitsUtility();
    }

    public int Compare(RaycastHit x, RaycastHit y)
    {
        return x.distance.CompareTo(y.distance);
    }
}
