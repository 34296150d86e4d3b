/*
 * Lists garage vehicles for the house menu, grouped by vehicle category. Each HouseVehicle is
 * keyed by its garage slot, so the same model can appear several times. A category is created with
 * its first vehicle and removed when its last one goes. ControllerHouseVehicle starts empty and is
 * filled through AddItem and emptied through RemoveItem. It raises Change after every AddItem and
 * after each RemoveItem that found its slot. Selecting a vehicle hands its slot to
 * GarageController to unpack.
 */
using System;
using System.Collections.Generic;
namespace House {

	using UnityEngine;

	public class HouseVehicle : VehicleModel, IHouseModel {
		public int SlotID;

		public HouseVehicle(int type, int subtype, string name, int slotID) {
			ID = type;
			Type = subtype;
			Name = name;
			ADD_ID = slotID;

			SlotID = slotID;
		}

		/// <summary>
		/// Copies the identifier through Clone, then sets Type from Category; SlotID and ADD_ID
		/// both take the slot number.
		/// </summary>
		public HouseVehicle(IdentifierClass ic, int slotID) {
			SlotID = slotID;
			ADD_ID = slotID;
			Clone(ic);
			Type = Category;
				
			Visible = Available = 1;
		}

		/// <summary>
		/// Garage entries build no preview object, unlike the base VehicleModel, which instantiates
		/// a prefab.
		/// </summary>
		public override GameObject GetObject() {
			return null;
		}
		
		/// <summary>
		/// Vehicles can only be selected, never deselected; selecting takes the vehicle out of the
		/// garage with the player in it.
		/// </summary>
		public bool CanSelect(bool state) {
			return GetStatus() == StatusModelHouse.CanUse && state;
		}
		public bool Select(bool state) {
			if (CanSelect(state)) {
				GarageController.I.UnpackVehicle(SlotID);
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
		/// <summary>
		/// Never reports use, so any available vehicle reads as CanUse.
		/// </summary>
		public bool IsUsed() {
			return false;
		}
	}

	public class HouseVehicleCategory : TemplateCategory<HouseVehicle> {

		public CategoryVehicle Category;

		public HouseVehicleCategory(CategoryVehicle category) {
			Category = category;
			Init();
			Available = Visible = 0;
		}

		public override void Init() {
			ID = (int)Category;
			// Categories other than CAR and MOTORCYCLE leave Models and Name unset.
			switch (Category) {
				case CategoryVehicle.CAR:
					Models = new List<HouseVehicle>(CarStaticData.CountKinds);
					
					Name = StaticData.RUL ? "Тачки" : "Cars";
					break;
				case CategoryVehicle.MOTORCYCLE:
					Models = new List<HouseVehicle>(MotoStaticData.CountKinds);
					Name = StaticData.RUL ? "Байки" : "Bikes";
					break;
			}

		}

		public void Additem(IdentifierClass ic, int slotID) {
			for (int i = Models.Count - 1; i >= 0; i--) {
				// Duplicates are judged by slot number only, so the same model in two slots gives
				// two entries.
				if (Models[i].SlotID == slotID) {
					return;
				}
			}
			Models.Add(new HouseVehicle(ic, slotID));
			Available = Visible = 1;
		}

		public HouseVehicle GetItem(int slotID) {
			for (int i = Models.Count - 1; i >= 0; i--) {
				if (Models[i].SlotID == slotID) {
					return Models[i];
				}
			}
			return null;
		}

		public bool RemoveItem(int slotID) {
			for (int i = Models.Count - 1; i >= 0; i--) {
				if (Models[i].SlotID == slotID) {
					Models.RemoveAt(i);
					// The category hides itself once its last vehicle is removed.
					Available = Visible = Models.Count > 0 ? 1 : 0;
					return true;
				}
			}
			return false;
		}
	}

	public sealed class ControllerHouseVehicle : ControllerHouseElement<HouseVehicleCategory, HouseVehicle> {

		public ControllerHouseVehicle() {
			HouseType = HouseElementType.Vehicles;
			Name = StaticData.RUL ? "Транспорт" : "Vehicles";
			statusMessage = new string[4] {
				 StaticData.RUL ? "Недоступно" : "Unavailable"
				, StaticData.RUL ? "Недоступно" : "Unavailable"
				, StaticData.RUL ? "" : ""
				, StaticData.RUL ? "Сесть" : "Get"
			};
			CheckSlots();
		}

		public event Action<IHouseElement> Change;

		void CheckSlots() {
			// Categories start empty here; vehicles arrive later through AddItem.
			categories = new List<HouseVehicleCategory>(VehiclesMiscStaticData.CountCategoryVehicle);

			CheckAvailable();
		}

		public void AddItem(IdentifierClass ic, int slotID) {
			for (int i = categories.Count - 1; i >= 0; i--) {
				// Category IDs are the CategoryVehicle value set in HouseVehicleCategory.Init, so
				// they compare directly with ic.Type.
				if (categories[i].ID == ic.Type) {
					categories[i].Additem(ic, slotID);
					Available = 1;
					if (Change != null)
						Change(this);
					return;
				}
			}
			HouseVehicleCategory newCatef = new HouseVehicleCategory((CategoryVehicle)ic.Type);
			newCatef.Additem(ic, slotID);
			categories.Add(newCatef);
			Available = 1;
			if (Change != null)
				Change(this);
		}

		public void RemoveItem(int slot) {
			if (InnerRemoveItem(slot) && Change != null) {
				Change(this);
			}
		}

		bool InnerRemoveItem(int slot) {
			for (int i = categories.Count - 1; i >= 0; i--) {
				if (categories[i].RemoveItem(slot)) {
					// An emptied category is dropped before CheckAvailable runs.
					if (categories[i].Models.Count == 0) {
						categories.RemoveAt(i);
					}
					CheckAvailable();
					return true;
				}
			}
			return false;
		}
	}
}
