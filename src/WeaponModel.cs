/*
 * Builds a weapon's menu data from its Kind. This covers stats, an instantiated prefab with every
 * MeshRenderer given the skin material for ADD_ID, and an ammo string shown only when the player's
 * weapon control reports the kind available.
 */
using UnityEngine;
using System;


[System.Serializable]
public class WeaponModel : Model {
	public WeaponsKinds Kind;

	public override Stats[] ViewStats() {
		return StaticDataObjects.Weapons.ViewStats(Kind);
	}

	public override GameObject GetObject() {
		GameObject obj = UnityEngine.Object.Instantiate(StaticDataObjects.Weapons.GetPrefab((int)Kind, 1));

		var models = obj.GetComponentsInChildren<MeshRenderer>(true);
		var mat = StaticDataObjects.Weapons.GetSkinMaterial(Name, Kind, ADD_ID);
		if (models.Length > 0) {
			for (int i = models.Length - 1; i >= 0; i--) {
				models[i].material = mat;
			}
		}

		return obj;
	}

	public override string GetCount() {
		if (MonoSingleton<PlayerController>.I.ControlWeapon.CheckAvailable(Kind, 0)) {
			return WeaponGameUtility.GetViewAmmo(MonoSingleton<PlayerController>.I.ControlWeapon.GetAmmoInfo(Kind));
		}
		return string.Empty;
	}


	public override void Init() {
		// Copies the base fields from the static info for Kind.
		Clone(StaticDataObjects.Weapons.GetInfo((int)Kind));
	}
}
