/*
 * Sets a vehicle up as a car: it marks the type as car, caches the car controller and copies its
 * kind into the shared identifier.
 */
using UnityEngine;

public sealed class CarInfo : GroundVehicle
{
	public CarsKinds Kind;

	[HideInInspector]
	public GtaStyleCarController Controller;

	protected override void Awake()
	{
		VehicleType = CategoryVehicle.CAR;
		base.Awake();

		Controller = gameObject.GetComponent<GtaStyleCarController>();
		linkToController = Controller;

		ID.ID = (int)Kind;
		ID.Name = Kind.ToString();
	}
}
