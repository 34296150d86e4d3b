/*
 * Lists unlocked weapon skins for the house menu, grouped by weapon sub type.
 * ControllerHouseWeapons walks every skin of every kind in StaticData.PD.OpenedSkinWeapons. It
 * files each skin under the category whose ID is the weapon's Type. Each HouseWeapon is one
 * kind-and-skin pair, and its status and selection go through the PlayerController's weapon
 * control.
 */
using System.Collections.Generic;
using UnityEngine;
namespace House {
	public class HouseWeapon : WeaponModel, IHouseModel {

		public HouseWeapon(WeaponsKinds type, int skinID) {
			Kind = type;
			ADD_ID = skinID;
			Init();
			Visible = Available = 1;
		}
		
		/// <summary>
		/// Only equipping is offered: a false state or a Used status both fail, so a worn skin
		/// cannot be deselected here.
		/// </summary>
		public bool CanSelect(bool state) {
			return state && GetStatus() == StatusModelHouse.CanUse;
		}

		public bool Select(bool state) {
			if (CanSelect(state)) {
				// If the family's current weapon is a different kind, it is switched to this kind
				// first, then the skin is applied. With no weapon in the family nothing changes,
				// but true is still returned.
				GlobalWeapon gw = MonoSingleton<PlayerController>.I.ControlWeapon.GetCurrentChooseWeaponInFamily(Kind);
				if (gw != null) {
					if (gw.Info.ID != (int)Kind) {
						MonoSingleton<PlayerController>.I.ControlWeapon.ChooseWeaponInFamily(Kind);
					}
					MonoSingleton<PlayerController>.I.ControlWeapon.ChangeSkin(Kind, ADD_ID);
				}
				return true;
			}
			return false;
		}
		

		public StatusModelHouse GetStatus() {
			if (Available == 0) {
				return StatusModelHouse.Unavailable;
			}
			if (IsUsed()) {
				return StatusModelHouse.Used;
			}
			return StatusModelHouse.CanUse;
		}

		public bool IsUsed() {
			GlobalWeapon gw = MonoSingleton<PlayerController>.I.ControlWeapon.GetCurrentChooseWeaponInFamily(Kind);
			// Used only when the family's current weapon is this kind and carries this skin;
			// another skin of the same kind still reads CanUse.
			return gw != null && gw.TYPE == (int)Kind && gw.SkinID == ADD_ID;
		}

	}

	public class HouseWeaponCategory : TemplateCategory<HouseWeapon> {

		public WeaponsSubTypes Category;

		public HouseWeaponCategory(WeaponsSubTypes category) {
			Category = category;
			Init();
			// A category stays hidden until its first item arrives.
			Available = Visible = 0;
		}

		public override void Init() {
			Models = new List<HouseWeapon>(WeaponStaticData.CountKinds);

			ID = (int)Category;
			var categoryInfo = StaticDataObjects.Weapons.GetData(ID);
			Name = categoryInfo.Name;
		}

		public void Additem(WeaponsKinds type, int skinID) {
			for (int i = Models.Count - 1; i >= 0; i--) {
				// Kind and skin together form the key, so one kind can hold several skin entries.
				if (Models[i].Kind == type && Models[i].ADD_ID == skinID) {
					return;
				}
			}
			Models.Add(new HouseWeapon(type, skinID));
			Available = Visible = 1;
		}
	}

	public sealed class ControllerHouseWeapons : ControllerHouseElement<HouseWeaponCategory, HouseWeapon> {

		public ControllerHouseWeapons() {
			HouseType = HouseElementType.Weapons;
			Name = StaticData.RUL ? "Оружие" : "Weapons";
			statusMessage = new string[4] {
				StaticData.RUL ? "Недоступно" : "Unavailable"
				, StaticData.RUL ? "Недоступно" : "Unavailable"
				, StaticData.RUL ? "Надето" : "Used"
				, StaticData.RUL ? "Надеть" : "Use"					
			};

			CheckSlots();
		}

		public void CheckSlots() {
			categories = new List<HouseWeaponCategory>(WeaponStaticData.CountSubtypes);

			// Check All skins
			categories = new List<HouseWeaponCategory>(WeaponStaticData.CountSubtypes);
			foreach (var kind in StaticData.PD.OpenedSkinWeapons.Keys) {
				foreach (var skinid in StaticData.PD.OpenedSkinWeapons[kind]) {
					AddItem((WeaponsKinds)kind, skinid);
				}
			}
			CheckAvailable();
		}

		public void AddItem(WeaponsKinds kind, int skinID) {
			var weapon = StaticDataObjects.Weapons.GetInfo((int)kind);
			int type = weapon.Type;
			for (int i = categories.Count - 1; i >= 0; i--) {
				if (categories[i].ID == type) {
					categories[i].Additem(kind, skinID);
					Available = 1;
					return;
				}
			}
			HouseWeaponCategory newCatef = new HouseWeaponCategory((WeaponsSubTypes)type);
			newCatef.Additem(kind, skinID);
			categories.Add(newCatef);
			Available = 1;
		}
	}
}
