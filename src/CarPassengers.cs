/*
 * Seats a character by parenting it at the vehicle's origin, turning its AI off and hiding it.
 * Leaving turns both back on.
 */
using UnityEngine;

public class CarPassengers : IPassengersLand
{
	public void PassengersLand(CharacterInfo pass, VehicleInfo veh, int seatNumber)
	{
		pass.TF.SetParent(veh.TF);
		pass.TF.localPosition = Vector3.zero;
		pass.AI.enabled = false;
		pass.GO.SetActive(false);
	}

	public void PassengersOut(CharacterInfo pass, VehicleInfo veh)
	{
		pass.AI.enabled = true;
		pass.GO.SetActive(true);
	}

	public void LandNextFrame(Transform tr, Animator anim)
	{
	}
}
