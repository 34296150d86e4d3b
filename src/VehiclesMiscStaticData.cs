/*
 * Per-category vehicle data loaded from Resources text files before the first scene. GlobalInit
 * fills vehiclesMisc with one MiscInformationVehicle array per category index, holding each
 * vehicle's ID, whether default traffic uses it, and its color palette. The static methods look up
 * these entries to pick random vehicles and colors and to list traffic prefabs. They spawn
 * vehicles through the car or motorcycle data in StaticDataObjects. Effect prefabs are resolved
 * separately, by name, through GetPath.
 */
using System.Collections.Generic;
using UnityEngine;

public class VehiclesMiscStaticData {
    public static readonly int CategoryVehicleCount = System.Enum
        .GetValues(typeof(CategoryVehicle)).Length;
    
    /// <summary>
    /// Keyed by category index. A category whose TrafficInfo file is missing gets no key.
    /// </summary>
    private static readonly Dictionary<int, MiscInformationVehicle[]> vehiclesMisc;

    public const string PrefabVehiclesRoot = "Vehicles";
    public const string PrefabCarName = "Car";
    public const string PrefabCarRoot = "Cars";
    public const string PrefabMotoRoot = "Bikes";
    private const string ColorPath = "Colors/colors";

    public const string InfoCarsPath = "Cars/car_info";

    public const string TrafficInfo = "TrafficInfo";

    private static readonly string[] MiscVehiclePath;

    public static readonly int CountCars;

    public static readonly int CountCategoryVehicle;

    public class MiscInformationVehicle : IdentifierClass {
        public Color32[] Colors;
        public int CountColors;
        public bool UsedInDefaultTraffic;

        public GameObject GetPrefabCar() {
            // Reads the car table at index ID - 1, with the GAME prefab kind.
            return StaticDataObjects.Cars.GetPrefab(ID - 1, (int) PrefabTypeVehicle.GAME);
        }
    }

    /// <summary>
    /// PrefabTypeVehicle = GAME
    /// </summary>
    /// <param name="category"></param>
    /// <param name="pos"></param>
    /// <param name="rot"></param>    
    /// <returns></returns>
    public static VehicleInfo CreateRandomVehicle(int category, Vector3 pos = default(Vector3), Quaternion rot = default(Quaternion)) {        
        // The indexer throws KeyNotFoundException for a category with no loaded data. Random.Range
        // with int bounds excludes the upper bound, so every entry can be picked.
        var vehicles = vehiclesMisc[category];
        var randomInfo = vehicles[Random.Range(0, vehicles.Length)];        
        return CreateVehicle(category, randomInfo.ID, pos, rot);
    }

    /// <summary>
    /// PrefabTypeVehicle = GAME
    /// </summary>
    /// <param name="pos"></param>
    /// <param name="rot"></param>    
    /// <returns></returns>
    public static VehicleInfo CreateRandomVehicle(Vector3 pos = default(Vector3), Quaternion rot = default(Quaternion)) {
        int category = (int) CategoryVehicle.CAR;
        var vehicles = vehiclesMisc[category];
        // Always spawns the car entry at array position 3, so the car data must hold at least four
        // entries.
        const int EX_5_id_V = 3;
        var randomInfo = vehicles[EX_5_id_V];
        return CreateVehicle(category, randomInfo.ID, pos, rot);
    }

    /// <summary>
    /// PrefabTypeVehicle = GAME
    /// </summary>
    /// <param name="category"></param>
    /// <param name="type"></param>
    /// <param name="pos"></param>
    /// <param name="rot"></param>    
    /// <returns></returns>
    public static VehicleInfo CreateVehicle(int category, int type, Vector3 pos = default(Vector3), Quaternion rot = default(Quaternion)) {
        // Only CAR and MOTORCYCLE are handled; any other category returns null.
        switch ((CategoryVehicle) category) {
            case CategoryVehicle.CAR:
                return StaticDataObjects.Cars.CreateGameVehicleByIDAtPosition(type, pos, rot);
            case CategoryVehicle.MOTORCYCLE:
                return StaticDataObjects.Moto.CreateGameVehicleByIDAtPosition(type, pos, rot);
        }

        return null;
    }

    public static VehicleInfo CreateVehicleWithColor(int category, int type, Vector3 pos = default(Vector3),
        Quaternion rot = default(Quaternion), Color color = default(Color)) {
        switch ((CategoryVehicle) category) {
            case CategoryVehicle.CAR:
                return StaticDataObjects.Cars.CreateGameVehicleByIDAtPositionWithColor(type, pos, rot, color);
            case CategoryVehicle.MOTORCYCLE:
                return StaticDataObjects.Moto.CreateGameVehicleByIDAtPositionWithColor(type, pos, rot, color);
        }

        return null;
    }

    public static GameObject[] GetPrefabsUsedInTraffic() {
        // The first pass only sizes the list for the case where every entry is used in traffic.
        int count = 0;
        foreach (var info in vehiclesMisc.Values) {
            count += info.Length;
        }

        var usedGamePref = new List<GameObject>(count);
        int index = 0;
        // index counts the dictionary's arrays in enumeration order and is passed to
        // GetPrefabCarID as the category.
        foreach (var misc in vehiclesMisc.Values) {
            for (int i = 0; i < misc.Length; i++) {
                if (misc[i].UsedInDefaultTraffic) usedGamePref.Add(GetPrefabCarID(index, misc[i].ID));
            }

            index++;
        }

        return usedGamePref.ToArray();
    }

    public static MiscInformationVehicle GetOneMiscInfo(int category, int id) {
        var ents = GetMiscInfo(category);
        if (ents == null) return null;
        for (int i = 0; i < ents.Length; i++)
            if (ents[i].ID == id) return ents[i];        
        return null;
    }

    /// <summary>
    /// Unlike the indexer used elsewhere, TryGetValue yields null for a missing category.
    /// GetOneMiscInfo then returns null and CountVehicleCategoryObject returns 0.
    /// </summary>
    public static MiscInformationVehicle[] GetMiscInfo(int category) {
        MiscInformationVehicle[] ents;
        vehiclesMisc.TryGetValue(category, out ents);
        return ents;
    }

    public static int CountVehicleCategoryObject(int category) {
        MiscInformationVehicle[] ents;
        vehiclesMisc.TryGetValue(category, out ents);
        return ents == null ? 0 : ents.Length;
    }

    static VehiclesMiscStaticData() {
        MiscVehiclePath = new string[] {PrefabCarRoot, PrefabMotoRoot};
        CountCategoryVehicle = System.Enum.GetValues(typeof (CategoryVehicle)).Length;

        // Paths are indexed by category value, so a category's path position and its vehiclesMisc
        // key agree.
        MiscVehiclePath = new string[CountCategoryVehicle];
        MiscVehiclePath[(int) CategoryVehicle.CAR] = PrefabCarRoot;
        MiscVehiclePath[(int) CategoryVehicle.MOTORCYCLE] = PrefabMotoRoot;
        vehiclesMisc = new Dictionary<int, MiscInformationVehicle[]>(CountCategoryVehicle);
    }

    private const string VisualEffectsPath = "";

    /// <summary>
    /// Runs before the first scene loads. For each category it reads
    /// Vehicles/&lt;root&gt;/TrafficInfo, whose ';'-separated entries are "id,flag", with flag 1
    /// meaning the vehicle is used in default traffic. It then reads Colors/colors, whose entries
    /// take the form "ids=r g b,r g b"; for example, "3,5=255 0 0,0 0 255" gives vehicles 3 and 5
    /// the same two-color palette.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    private static void GlobalInit() {
        for (int i = 0; i < MiscVehiclePath.Length; i++) {
            string prefSmall = "Vehicles/" + MiscVehiclePath[i] + "/";
            TextAsset trafficAsset = Resources.Load<TextAsset>(prefSmall + TrafficInfo);
            if (trafficAsset == null) continue;
            string fullFile = trafficAsset.text;
            string[] allLinesInFile = fullFile.Split(';');
            if (allLinesInFile == null || allLinesInFile.Length == 0) {
                Debug.LogError(typeof (VehiclesMiscStaticData) + " error: Bad Parse " + prefSmall + "TrafficInfo.txt(;)");
                continue;
            }

            var infos = new List<MiscInformationVehicle>(allLinesInFile.Length);
            for (int j = 0; j < allLinesInFile.Length; j++) {
                string[] parseFirst = allLinesInFile[j].Split(',');
                if (parseFirst.Length == 0)
                    continue;
                var misc = new MiscInformationVehicle();                
                // Each entry needs both fields, and Convert throws on a field that is not numeric.
                misc.ID = System.Convert.ToInt32(parseFirst[0]);
                misc.UsedInDefaultTraffic = System.Convert.ToInt32(parseFirst[1]) == 1;
                infos.Add(misc);
            }

            // If the traffic file exists, the colors file must exist too, because its text is read
            // without a null check.
            fullFile = Resources.Load<TextAsset>(prefSmall + ColorPath).text;
            allLinesInFile = fullFile.Split(';');
            var colorsMap = new Dictionary<int, Color32[]>();
            for (int j = 0; j < allLinesInFile.Length; j++) {
                string[] parseFirst = allLinesInFile[j].Split('=');
                string[] indexes = parseFirst[0].Split(',');
                string[] colors = parseFirst[1].Split(',');
                var palette = new Color32[colors.Length];
                for (int k = 0; k < colors.Length; k++) {
                    string[] rgb = colors[k].Split(' ');
                    // Alpha is always 255. Convert.ToByte throws for channel values above 255.
                    palette[k] = new Color32(
                        System.Convert.ToByte(rgb[0]),
                        System.Convert.ToByte(rgb[1]),
                        System.Convert.ToByte(rgb[2])                        
                        , 255
                    );
                }

                // Dictionary.Add throws if an ID appears in two color entries.
                for (int k = 0; k < indexes.Length; k++)
                    colorsMap.Add(System.Convert.ToInt32(indexes[k]), palette);
            }

            for (int j = infos.Count - 1; j >= 0; j--) {
                var info = infos[j];
                Color32[] palette;
                // A vehicle with no palette keeps Colors null and CountColors 0.
                if (colorsMap.TryGetValue(info.ID, out palette)) {
                    info.Colors = palette;
                    info.CountColors = palette == null ? 0 : palette.Length;
                }
            }

            // Key i is the category index, because MiscVehiclePath is ordered by category.
            vehiclesMisc.Add(i, infos.ToArray());
        }
    }

    public static bool IsColorByID(int category, int ID) {
        return CheckColorVehicleByID(category, ID) > 0;
    }

    public static bool GetRandomColorVehicleByID(int category, int ID, out Color color) {        
        var ents = vehiclesMisc[category];
        for (int i = 0; i < ents.Length; i++) {
            if (ents[i].ID == ID) {
                int countColor = ents[i].CountColors;
                // A vehicle with zero colors falls through to white and false, the same result as
                // an unknown ID.
                if (countColor == 0) break;
                color = ents[i].Colors[Random.Range(0, countColor)];
                return true;
            }
        }
        color = Color.white;
        return false;
    }

    public static int CheckColorVehicleByID(int category, int ID) {
        // Throws KeyNotFoundException for a category that was not loaded. An unknown ID gives 0,
        // which IsColorByID reports as false.
        var ents = vehiclesMisc[category];
        for (int i = 0; i < ents.Length; i++)
            if (ents[i].ID == ID) return ents[i].CountColors;
        return 0;
    }

    /// <summary>
    /// Instantiates the requested prefab kind. Categories other than CAR and MOTORCYCLE leave the
    /// result null.
    /// </summary>
    public static GameObject CreateInstanceCarByID(int category, int id, PrefabTypeVehicle prefab) {
        GameObject prefabVehicle = null;
        switch ((CategoryVehicle) category) {
            case CategoryVehicle.CAR:                
                prefabVehicle =
                    Object.Instantiate(StaticDataObjects.Cars.GetPrefab(id, (int) prefab));
                break;
            case CategoryVehicle.MOTORCYCLE:
                prefabVehicle =
                    Object.Instantiate(StaticDataObjects.Moto.GetPrefab(id, (int) prefab));
                break;
        }

        return prefabVehicle;
    }

    public static GameObject GetPrefabCarID(int category, int id) {
        GameObject prefab;        
        switch ((CategoryVehicle) category) {
            case CategoryVehicle.CAR:                
                prefab = StaticDataObjects.Cars.GetPrefab(id, (int) PrefabTypeVehicle.GAME);
                break;
            case CategoryVehicle.MOTORCYCLE:
                prefab = StaticDataObjects.Moto.GetPrefab(id, (int) PrefabTypeVehicle.GAME);
                break;
            default:
                prefab = null;
                break;
        }

        return prefab;
    }


    public static GameObject Get(string indexer) {
        return Resources.Load(GetPath(indexer)) as GameObject;
    }

    /// <summary>
    /// Maps a known effect name to its Resources path. An unknown name gets an empty path, and an
    /// error is reported through EditorDebugError.AnyError.
    /// </summary>
    private static string GetPath(string name) {
        string prefabName;
        switch (name) {
            case "wheelSlipAsphalt":
                prefabName = "Vehicles/Cars/VisualEffects/WheelSlipAsphalt";
                break;
            case "CarEngineFire":
                prefabName = "Vehicles/Cars/VisualEffects/CarEngineFire";
                break;
            case "CarEngineSmoke":
                prefabName = "Vehicles/Cars/VisualEffects/CarEngineSmoke";
                break;
            case "Explosion":
                prefabName = "Game/VisualEffects/Explosion";
                break;
            case "Sparks":
                prefabName = "Game/VisualEffects/Sparks";
                break;
            default:
                prefabName = string.Empty;
                EditorDebugError.AnyError(typeof (PrefabsData), "GetPath's name not exist. If Cars, check \"public const int CountCars\"", true);                
                break;
        }

        return prefabName;
    }
}
