/*
 * Abstract base that only declares death, burning and after-death events.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

public abstract class VehicleLife : MonoBehaviour
{
	public abstract event Action<GameObject> OnDeath;
	public abstract event Action Burning;
	public abstract event Action<GameObject> OnAfterDeath;
}
