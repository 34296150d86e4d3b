/*
 * Supplies the fixed catalogue of bikes: their stats, the category that normalizes them, and the
 * prefabs used to show, play and wreck each one. Init fills one category and its six items, hands
 * both lists back through its out parameters, and attaches prefabs for the model, game and wrecked
 * prefab types. Later lookups by item ID go through the base's GetInfo, GetData and GetPrefab.
 * Spawning instantiates the game prefab and switches off its AI and navigation before returning
 * it.
 */
using System.Collections.Generic;
using UnityEngine;

public class MotoStaticData : TemplateStaticData<MotoStatsInfo, MotoStatsData>
{
    public static readonly int CountKinds = System.Enum.GetValues(typeof(MotoKinds)).Length;
    public static readonly int CountCategory = System.Enum.GetValues(typeof(CategoryVehicle)).Length;
    public static readonly int CountTypePrefabs = System.Enum.GetValues(typeof(PrefabTypeVehicle)).Length;

    public MotoStaticData() : base(CountTypePrefabs) { }

    protected override void Init(out List<MotoStatsInfo> itemsList, out List<MotoStatsData> categoryList)
    {
        itemsList = new List<MotoStatsInfo>(CountKinds);
        categoryList = new List<MotoStatsData>(CountCategory);
        // These are the category maximums that ViewStats divides by, so Flash A's 80, 130 and 70
        // show as 0.8, 0.8125 and 0.7.
        MotoStatsInfo maxStats = new MotoStatsInfo(100, 160, 100);
        // The fourth argument is each item's ID; here the IDs run 5, 2, 0, 1, 3 and 4, which does
        // not follow list order.
        MotoStatsData Bikes = new MotoStatsData(1, maxStats, new MotoStatsInfo[]
        {
        new MotoStatsInfo(80,130,70, 5){Name="Flash A"},
        new MotoStatsInfo(100,160,90, 2){Name="Flash X Boosted"},
        new MotoStatsInfo(70,110,80, 0){Name="Angry Andy"},
        new MotoStatsInfo(100,130,100, 1){Name="Very Angry Andy"},
        new MotoStatsInfo(100,140,100, 3){ Name="Dust Invader"},
        new MotoStatsInfo(70,110,80, 4){ Name="Jumper" }
        })
        {
            Name = StaticData.RUL ? "Байки" : "Bikes",
            StatsName = new string[3]
            {
            StaticData.RUL ? "Прочность" : "Durability",  StaticData.RUL ? "Скорость" : "Speed", StaticData.RUL ? "Управляемость" : "Control"
            }
        };
        categoryList.Add(Bikes);
        itemsList.AddRange(Bikes.Items);
        InitPrefabs((int)PrefabTypeVehicle.MODEL, itemsList, "Vehicles/Bikes/Models/M_", false, true);
        InitPrefabs((int)PrefabTypeVehicle.GAME, itemsList, "Vehicles/Bikes/Game/", false, true);
        InitPrefabs((int)PrefabTypeVehicle.WRECKED, itemsList, "Vehicles/Bikes/Wrecked/W_", false, true);
    }

    public Stats[] ViewStats(int ID)
    {
        MotoStatsInfo info = GetInfo(ID);
        return GetData(info.Type).ViewStats(info);
    }

    public MotoInfo CreateGameVehicleByIDAtPosition(int ID, Vector3 pos, Quaternion qua)
    {
        GameObject obj = Object.Instantiate(GetPrefab(ID, (int)PrefabTypeVehicle.GAME), pos, qua);
        if (obj == null)
        {
            return null;
        }
        MotoInfo info = obj.GetComponent<MotoInfo>();
        // The spawned vehicle starts with AI and navigation disabled; callers that want it driven
        // must enable them.
        info.AI.enabled = info.Navigation.enabled = false;
        return info;
    }

    public MotoInfo CreateGameVehicleByIDAtPositionWithColor(int ID, Vector3 pos, Quaternion qua, Color color)
    {
        MotoInfo info = CreateGameVehicleByIDAtPosition(ID, pos, qua);
        info.Details.SetColor(color);
        return info;
    }
}
