/*
 * A MonoBehaviour whose Start and Update are both empty, so it does nothing.
 */
using PrilaVan;
using UnityEngine;

public class GoBackToVehicle : MonoBehaviour
{

	private void Start()
	{
	}

	private void Update()
	{
	}
}
