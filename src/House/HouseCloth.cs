/*
 * Lists the player's clothes for the house menu, grouped by sub type. ControllerHouseClothes
 * builds the categories from each StaticData.PD.Clothes key whose value is above -1. Each category
 * holds one HouseCloth per kind with no duplicates. Each HouseCloth reads and changes whether it
 * is worn through the PlayerController's cloth control.
 */
using System.Collections.Generic;
namespace House {

	public class HouseCloth : ClothModel, IHouseModel {

		public HouseCloth(ClothKinds type) {
			Kind = type;
			Init();

			Visible = Available = 1;
		}

		/// <summary>
		/// True only when putting on a wearable item (CanUse) or taking off a worn one (Used); an
		/// Unavailable item passes for neither state.
		/// </summary>
		public bool CanSelect(bool state) {
			var status = GetStatus();
			return state && status == StatusModelHouse.CanUse
				|| status == StatusModelHouse.Used && !state;
		}

		public bool Select(bool state) {
			if (CanSelect(state)) {
				MonoSingleton<PlayerController>.I.ControlCloth.SetInSlot(Kind, state);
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
			return MonoSingleton<PlayerController>.I.ControlCloth.GetClothDressStatus(Kind);
		}

	}

	public class HouseClothCategory : TemplateCategory<HouseCloth> {

		public ClothesSubTypes Category;

		public HouseClothCategory(ClothesSubTypes category) {
			Category = category;
			Init();
			// A new category stays hidden and unavailable until Additem puts its first item in.
			Available = Visible = 0;
		}

		public override void Init() {
			Models = new List<HouseCloth>(ClothStaticData.CountKinds);

			ID = (int)Category;
			var categoryInfo = StaticDataObjects.Clothes.GetData(ID);
			Name = categoryInfo.Name;
		}

		public void Additem(ClothKinds type) {
			// A kind that is already listed is ignored, so repeated adds create no duplicate
			// entries.
			for (int i = Models.Count - 1; i >= 0; i--) {
				if (Models[i].Kind == type) {
					return;
				}
			}
			Models.Add(new HouseCloth(type));
			Available = Visible = 1;
		}

	}

	public sealed class ControllerHouseClothes : ControllerHouseElement<HouseClothCategory, HouseCloth> {

		public ControllerHouseClothes() {
			HouseType = HouseElementType.Clothes;
			Name = StaticData.RUL ? "Одежда" : "Clothes";
			statusMessage = new string[4] {
				StaticData.RUL ? "Недоступно" : "Unavailable"
				, StaticData.RUL ? "Недоступно" : "Unavailable"
				, StaticData.RUL ? "Снять" : "Used"
				, StaticData.RUL ? "Надеть" : "Use"
			};
			CheckSlots();
		}

		public void CheckSlots() {
			categories = new List<HouseClothCategory>(ClothStaticData.CountSubtypes);
			foreach (var kind in StaticData.PD.Clothes.Keys) {
				if (StaticData.PD.Clothes[kind] > -1)
					AddItem((ClothKinds)kind);
			}

			CheckAvailable();
		}

		public void AddItem(ClothKinds kind) {
			var weapon = StaticDataObjects.Clothes.GetInfo((int)kind);
			int type = weapon.Type;
			// Each item goes into the category whose ID equals the item's Type from static data; a
			// new category is created the first time a Type appears.
			for (int i = categories.Count - 1; i >= 0; i--) {
				if (categories[i].ID == type) {
					categories[i].Additem(kind);
					Available = 1;
					return;
				}
			}
			HouseClothCategory newCatef = new HouseClothCategory((ClothesSubTypes)type);
			newCatef.Additem(kind);
			categories.Add(newCatef);
			Available = 1;
		}
		
	}
}
