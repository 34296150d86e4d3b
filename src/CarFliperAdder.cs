/*
 * Adds a CarFliper to the car object returned by this object's IObjectForWaypoint, if both exist.
 */
using UnityEngine;

public class CarFliperAdder : MonoBehaviour
{
    void Start()
    {
        PrilaVan.IObjectForWaypoint objMissilesParent = GetComponent<PrilaVan.IObjectForWaypoint>();
        if (objMissilesParent != null)
        {
            GameObject fullCarObj = objMissilesParent.Get();
            if (fullCarObj) fullCarObj.AddComponent<CarFliper>();
        }
    }
}
