/*
 * Resolves a vehicle's stats, prefab and identity from the car or motorcycle tables chosen by
 * Category. Any other category gives null stats, no object and an untouched Init.
 */
using UnityEngine;
using System;

public class VehicleModel : Model {
	public int Category;

	public override Stats[] ViewStats() {
		switch ((CategoryVehicle)Category) {
			case CategoryVehicle.CAR:
				return StaticDataObjects.Cars.ViewStats(ID);
			case CategoryVehicle.MOTORCYCLE:
				return StaticDataObjects.Moto.ViewStats(ID);
			default:
				return null;
		}
	}

	public override GameObject GetObject() {
		GameObject obj;
		switch ((CategoryVehicle)Category) {
			case CategoryVehicle.CAR:
				obj = StaticDataObjects.Cars.GetPrefab(ID, 0);
				break;
			case CategoryVehicle.MOTORCYCLE:
				obj = StaticDataObjects.Moto.GetPrefab(ID, 0);
				break;
			default:
				obj = null;
				break;
		}
		if (obj == null) {
			return null;
		}
		// Each call spawns a new copy of the prefab looked up by GetPrefab(ID, 0).
		return UnityEngine.Object.Instantiate(obj);

	}

	public override string GetCount() {
		// Vehicles show no count.
		return string.Empty;
	}


	/// <summary>
	/// StructID stays null for other categories, which then keep their values.
	/// </summary>
	public override void Init() {
		// Looks the vehicle up by Type, then overwrites ID, Name and Type from the result.
		CategoryVehicle cv = (CategoryVehicle)Category;
		IdentifierClass StructID = null;
		switch (cv) {
			case CategoryVehicle.CAR:
				StructID = StaticDataObjects.Cars.GetInfo(Type);
				break;
			case CategoryVehicle.MOTORCYCLE:
				StructID = StaticDataObjects.Moto.GetInfo(Type);
				break;
		}
		if (StructID == null)
			return;
		ID = StructID.ID;
		Name = StructID.Name;
		Type = StructID.Type;
	}

}
