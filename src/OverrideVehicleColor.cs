/*
 * Applies a fixed color to a vehicle when this object is enabled. It tries a RandomVehicleColor
 * first, then a GroundVehDetails on the same object. If neither is found, it starts ColorCostyl.
 * That coroutine looks for a spawner interface and, once the spawner returns an object, colors
 * that object's GroundVehDetails.
 */
using PrilaVan;
using UnityEngine;
using System.Collections;

public class OverrideVehicleColor : MonoBehaviour
{
    private IObjectForWaypoint thisSpawner = null;
    private GroundVehDetails groundVehDetails;
    private RandomVehicleColor randomVehicleColor;

    [Header("Color:")]
    [SerializeField, ColorUsage(false)] private Color newColor = Color.white;

    private void OnEnable()
    {
        // Because of short-circuiting, GroundVehDetails is looked up only when no
        // RandomVehicleColor was found.
        if (!OverrideColor(GetComponent<RandomVehicleColor>()) && !OverrideColor(GetComponent<GroundVehDetails>()))
        {
            StartCoroutine(ColorCostyl());
        }
    }

    private IEnumerator ColorCostyl()
    {
        // Waits one frame, then keeps waiting until the spawner has its object.
        yield return null;
        thisSpawner = GetComponent<IObjectForWaypoint>();
        // Without a spawner interface on this object, nothing gets colored.
        if (thisSpawner != null)
        {
            while (thisSpawner.Get() == null) yield return null;
            OverrideColor(thisSpawner.Get().GetComponent<GroundVehDetails>());
        }
    }

    /// <summary>
    /// Both overloads return true only when a component was present and colored, which lets
    /// OnEnable chain the fallbacks.
    /// </summary>
    private bool OverrideColor(GroundVehDetails patient)
    {
        if (patient)
        {
            patient.SetColor(newColor);
            return true;
        }
        else return false;
    }

    private bool OverrideColor(RandomVehicleColor patient)
    {
        if (patient)
        {
            patient.Set(true, newColor);
            return true;
        }
        else return false;
    }
}
