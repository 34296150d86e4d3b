/*
 * Static catalogue of cars built on TemplateStaticData. Init creates a single "Cars" category
 * holding every CarStatsInfo and copies its items into the flat item list. It then registers one
 * prefab set per PrefabTypeVehicle kind from Resources. Other code reads stats through ViewStats
 * and spawns playable cars from the GAME prefab set.
 */
using System.Collections.Generic;
using UnityEngine;

public class CarStaticData : TemplateStaticData<CarStatsInfo, CarStatsData> {
    public static readonly int CountKinds = System.Enum.GetValues(typeof (CarsKinds)).Length;
    public static readonly int CountCategory = System.Enum.GetValues(typeof (CategoryVehicle)).Length;
    public static readonly int CountTypePrefabs = System.Enum.GetValues(typeof (PrefabTypeVehicle)).Length;

    /// <summary>
    /// The base class gets one slot for each PrefabTypeVehicle value, matching the InitPrefabs
    /// calls at the end of Init.
    /// </summary>
    public CarStaticData() : base(CountTypePrefabs) {
    }

    protected override void Init(out List<CarStatsInfo> itemsList, out List<CarStatsData> categoryList) {
        itemsList = new List<CarStatsInfo>(CountKinds);
        categoryList = new List<CarStatsData>(CountCategory);

        var universal = new CarStatsInfo(100, 160, 100, int.MinValue);
        // Stat labels shared by every car: Russian when StaticData.RUL is true, English otherwise.
        var kindss = new[] {
            StaticData.RUL ? "Прочность" : "Durability",
            StaticData.RUL ? "Скорость" : "Speed",
            StaticData.RUL ? "Управляемость" : "Control"
        };

        var tmpKindPhysics = new CarStatsData(0, universal, new[] {
            new CarStatsInfo(70, 80, 80, 0) {
                Name = "Alfa Town"
            }, new CarStatsInfo(70, 80, 60, 1) {
                Name = "Green Sun"
            },
            new CarStatsInfo(70, 70, 80, 3) {
                Name = "Family Part"
            },
            new CarStatsInfo(90, 120, 70, 4) {
                Name = "Big Jim"
            }, new CarStatsInfo(70, 120, 80, 6) {
                Name = "Solo"
            }, new CarStatsInfo(100, 100, 60, 8) {
                Name = "Motor X"
            },
            new CarStatsInfo(90, 90, 70, 12) {
                Name = "Storm Rider"
            },
            new CarStatsInfo(70, 90, 70, 13) {
                Name = "Blues"
            },
            new CarStatsInfo(70, 120, 70, 2) {
                Name = "Melon S"
            }, new CarStatsInfo(70, 120, 80, 5) {
                Name = "Alfa Town Sport"
            }, new CarStatsInfo(70, 160, 70, 7) {
                Name = "Dominator"
            }, new CarStatsInfo(70, 140, 80, 10) {
                Name = "Discharge"
            },
            new CarStatsInfo(90, 120, 80, 11) {
                Name = "AmbulanceCar"
            },
            
            new CarStatsInfo(80, 100, 80, 17)
            {
                Name = "Police X"
            },
            new CarStatsInfo(100, 70, 80, 14)
            {
                Name = "Bank Car"
            },
            new CarStatsInfo(90, 60, 80, 15)
            {
                Name = "Little Cargo"
            }
        }) {
            Name = StaticData.RUL ? "Тачки" : "Cars",
            StatsName = kindss
        };

        categoryList.Add(tmpKindPhysics);
        // itemsList receives the same objects as the category, in the order they are declared
        // above, so a car exists as an item only if it is listed in this category.
        itemsList.AddRange(tmpKindPhysics.Items);

        // Each prefab kind is loaded from its own Resources prefix: models, in-game objects and
        // wrecks.
        InitPrefabs((int)PrefabTypeVehicle.MODEL, itemsList, "Vehicles/Cars/Models/M_", false, true);
        InitPrefabs((int)PrefabTypeVehicle.GAME, itemsList, "Vehicles/Cars/Game/", false, true);
        InitPrefabs((int)PrefabTypeVehicle.WRECKED, itemsList, "Vehicles/Cars/Wrecked/W_", false, true);
    }

    /// <summary>
    /// Resolves the car's info, then its category through c.Type, and lets the category build the
    /// stat view for that car.
    /// </summary>
    public Stats[] ViewStats(int ID) {
        var c = GetInfo(ID);
        var type = GetData(c.Type);
        return type.ViewStats(c);
    }

    public CarInfo CreateGameVehicleByIDAtPosition(int ID, Vector3 pos, Quaternion qua) {
        var obj = Object.Instantiate(GetPrefab(ID, (int) PrefabTypeVehicle.GAME), pos, qua);
        if (obj == null) return null;
        var info = obj.GetComponent<CarInfo>();        
        // The spawned car starts with AI and Navigation off, so callers that need a driven car
        // must enable them.
        info.AI.enabled = info.Navigation.enabled = false;
        return info;
    }

    public CarInfo CreateGameVehicleByIDAtPositionWithColor(int ID, Vector3 pos, Quaternion qua, Color color) {
        var veh = CreateGameVehicleByIDAtPosition(ID, pos, qua);
        // The result is used without a null check, so ID must resolve to a GAME prefab.
        veh.Details.SetColor(color);
        return veh;
    }
}
