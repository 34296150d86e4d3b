/*
 * Builds the static cloth catalogue with two categories: masks for the head (category 1) and
 * costumes for the body (category 0). Every ClothInfo is collected into itemsList, and prefabs are
 * loaded for prefab slots 0 and 1 from the Game and Models folders. Enum lengths size the lists,
 * and the number of prefab types is passed to the base class.
 */
using System;
using System.Collections.Generic;

public class ClothStaticData : TemplateStaticData<ClothInfo, ClothData> {

	public static readonly int CountKinds = Enum.GetValues(typeof(ClothKinds)).Length;
	public static readonly int CountSubtypes = Enum.GetValues(typeof(ClothesSubTypes)).Length;
	public static readonly int CountSlotType = Enum.GetValues(typeof(ClothesSlotType)).Length;
	public static readonly int CountTypePrefabs = Enum.GetValues(typeof(TypePrefab)).Length;

	/// <summary>
	/// Goes from the item to its category through info.Type, then asks that category for stats; for
	/// ClothData the result is empty.
	/// </summary>
	public Stats[] ViewStats(ClothKinds elem) {
		ClothInfo info = GetInfo((int)elem);
		return GetData(info.Type).ViewStats(info);
	}

	public ClothStaticData() : base(CountTypePrefabs) { }
	
	protected override void Init(out List<ClothInfo> itemsList, out List<ClothData> categoryList) {
        itemsList = new List<ClothInfo>(CountKinds);
		categoryList = new List<ClothData>(CountSubtypes);

        ClothesSlotType slot = ClothesSlotType.HEAD;
        // Clothes have no stats, so maxStats only carries the slot, and its id keeps the
        // int.MinValue default.
        ClothInfo maxStats = new ClothInfo(slot);
        // IDs are given explicitly, so array order doesn't set them: Hare is 3 and Pumpkin is 2.
        ClothData headWear = new ClothData(1, maxStats, new ClothInfo[] {
            new ClothInfo(slot, 0){ Name = "Bear"},
            new ClothInfo(slot, 1){ Name = "Cat"},
            new ClothInfo(slot, 3){ Name = "Hare"},
            new ClothInfo(slot, 2){ Name = "Pumpkin"},
        }){ Name = StaticData.RUL ? "Маски" : "Masks" };
        categoryList.Add(headWear);
        itemsList.AddRange(headWear.Items);

		// At this point itemsList holds only head items, so only those get head prefab paths.
		InitPrefabs(0, itemsList, "Clothes/Game/Head/", false, true);
		InitPrefabs(1, itemsList, "Clothes/Models/Head/", false, true);

		slot = ClothesSlotType.BODY;
		maxStats = new ClothInfo(slot);
		ClothData bodyEquipment = new ClothData(0, maxStats, new ClothInfo[] {
			new ClothInfo(slot, 4){ Name = "Country Boy"},
			new ClothInfo(slot, 5){ Name = "Danger Boy"},
			new ClothInfo(slot, 9, new ClothesSlotType[]{ClothesSlotType.HEAD}, true){ Name = "Gloomy Knight"},
			new ClothInfo(slot, 10, new ClothesSlotType[]{ ClothesSlotType.HEAD }, false){ Name = "Living Pool"},
			new ClothInfo(slot, 11, new ClothesSlotType[]{ClothesSlotType.HEAD}, false){ Name = "Mister BadShot"},
			new ClothInfo(slot, 12){Name = "Sticky Man"},
            new ClothInfo(slot, 7){ Name = "Sport Is My Life"},
			new ClothInfo(slot, 8){ Name = "Biker Style"},
			new ClothInfo(slot, 6, new ClothesSlotType[]{ClothesSlotType.HEAD}){ Name = "Mister Classic"},
		}){ Name = StaticData.RUL ? "Костюмы" : "Costumes" };
		categoryList.Add(bodyEquipment);
        itemsList.AddRange(bodyEquipment.Items);

        // A copy of just the body items, so head items already in itemsList don't get body paths.
        var clothTypes = new List<ClothInfo>(bodyEquipment.Items);
        InitPrefabs(1, clothTypes, "Clothes/Models/Body/", false, true);
		InitPrefabs(0, clothTypes, "Clothes/Game/Body/", false, true);
    }
}
