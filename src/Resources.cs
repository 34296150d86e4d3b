/*
 * Holds string constants for tags and resource names, and loads prefabs by a short name.
 * PrefabsData.Get maps the name to a path under a Resources folder through GetPath, then loads it
 * with Resources.Load. It returns the asset as a GameObject, or null if the asset is something
 * else.
 */
using UnityEngine;

public class TagsData
{
    public const string PlayerTag = "Player";
    public const string WreckTag = "Wreck";
    public const string Concrete = "Concrete";
    public const string Metal = "Metal";
    public const string Wood = "Wood";
    public TagsData()
    {
    }
}

public class PrefabsData
{
    public const string MoneyCash = "MoneyCash";
    public const string WeaponCash = "WeaponCash";
    public const string GemsCash = "GemsCash";
    public const string TakenFlyView = "TakenFlyView";

    public PrefabsData()
    {
    }

    /// <summary>
    /// The result is null when nothing loads at the path, so callers should check it before use.
    /// </summary>
    public static GameObject Get(string indexer)
    {
        return Resources.Load(GetPath(indexer)) as GameObject;
    }

    private static string GetPath(string name)
    {
        // Several keys differ from their file names: CheckPoint loads MiniMisCheckPoint, Man loads
        // TaxiMan and TargetMarker loads Targeter. A new prefab needs its own case here rather
        // than relying on the key matching the path.
        switch (name)
        {
            case "AIUnit":
                return "Prefab/AIUnit";
            case "SliderHP":
                return "Prefab/SliderHP";
            case "MiniGame":
                return "Prefab/MiniGame";
            case "CheckPoint":
                return "Prefab/MiniMisCheckPoint";
            case "Man":
                return "Prefab/TaxiMan";
            case "LookTut":
                return "Prefab/LookTut";
            case "WalkTut":
                return "Prefab/WalkTut";
            case "WalkTut2":
                return "Prefab/WalkTut2";
            case "TargTut":
                return "Prefab/TargTut";
            case "ShootTut":
                return "Prefab/ShootTut";
            case "ShootTut3":
                return "Prefab/ShootTut3";
            case "MoveTut":
                return "Prefab/MoveTut";
            case "JumpTut":
                return "Prefab/JumpTut";
            case "TargetMarker":
                return "Prefab/Targeter";
            case "CheckPointArrow":
                return "Prefab/CheckPointArrow";
            case "IconMiniMap":
                return "Map/IconMiniMap";
            case "IconMap":
                return "Map/IconMap";
            // The cash and fly-view cases use the public constants, so callers that pass those
            // constants always match a case.
            case TakenFlyView:
                return "Prefab/TakenFlyView";
            case WeaponCash:
                return "Prefab/WeaponCash";
            case MoneyCash:
                return "Prefab/MoneyCash";
            case GemsCash:
                return "Prefab/GemsCash";
            case "Icon":
                return "Map/Icon";
            case "QuestGiverNPC_0":
                return "NPC/Prefabs/QuestGiverNPC_0";
            case "Mission_TutorMainLevel":
                return "GameRailsBeginPlay/Prefabs/Mission_TutorMainLevel";
            // An unknown name is reported and yields an empty path instead of throwing.
            default:
                EditorDebugError.AnyError(typeof(PrefabsData), "GetPath's name not exist. If Cars, check \"public const int CountCars\"", true);
                return string.Empty;
        }
    }
}
