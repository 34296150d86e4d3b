/*
 * Describes a drop as a kind (CharacterDropType stored as int), a base count, a random extra range
 * and an optional weapon type. Set scatters the given position within a 2-unit radius on the XZ
 * plane and dispatches on the kind to a static Drop method. That method snaps the height to the
 * terrain, instantiates the named prefab from PrefabsData and starts the pickup's lifetime with
 * Burn(true).
 */
using UnityEngine;

public struct DropObjectInfo
{
    public int Drop;
    public int Count;
    public int Range;
    public int Type;

    public static readonly int CountCharacterDropType = System.Enum.GetValues(typeof(CharacterDropType)).Length;

    public DropObjectInfo(int drop, int count, int range, int type = -1)
    {
        Drop = drop;
        // Negative count and range clamp to 0, e.g. count -3 becomes 0.
        Count = count < 0 ? 0 : count;
        Range = range < 0 ? 0 : range;
        // The default -1 means no weapon; Set skips weapon drops while Type is negative.
        Type = type;
    }
    public DropObjectInfo(CharacterDropType drop, int count, int range, int type = -1)
    {
        Drop = (int)drop;
        Count = count < 0 ? 0 : count;
        Range = range < 0 ? 0 : range;
        Type = type;
    }

    public int GetRandom()
    {
        // The integer Random.Range excludes its maximum, so Count 5 with Range 10 yields 5 to 14.
        return Count + Random.Range(0, Range);
    }

    /// <summary>
    /// pos is changed in place: scattered here and given its height by the Drop method.
    /// </summary>
    public void Set(ref Vector3 pos)
    {
        Vector2 rand = Random.insideUnitCircle;
        float mult = 2f;
        pos.x += rand.x * mult;
        pos.z += rand.y * mult;
        // Drop values that match none of the three cases spawn nothing.
        switch (((CharacterDropType)Drop))
        {
            case CharacterDropType.Money:
                DropMoney(GetRandom(), ref pos);
                break;
            case CharacterDropType.Gems:
                DropGems(GetRandom(), ref pos);
                break;
            case CharacterDropType.Weapon:
                if (Type < 0)
                { 
                    break; 
                }
                DropWeapon((WeaponsKinds)Type, GetRandom(), ref pos);
                break;
            default:
                break;
        }
    }

    public static void DropWeapon(WeaponsKinds type, int ammo, ref Vector3 pos)
    {
        pos.y = ControllerTerrain.GetMeshHeightByRaycast(pos);
        WeaponCash cash = Object.Instantiate(PrefabsData.Get("WeaponCash"), pos, Quaternion.identity).GetComponent<WeaponCash>();
        if (cash != null)
        {
            // A negative ammo keeps the prefab's own Count; the lifetime is a random float from 15
            // to 20 seconds.
            cash.Set(type, ammo < 0 ? cash.Count : ammo, Random.Range(15, 20f));
            cash.Burn(true);
        }
    }

    public static void DropMoney(int count, ref Vector3 pos)
    {
        pos.y = ControllerTerrain.GetMeshHeightByRaycast(pos);
        MoneyCash cash = Object.Instantiate(PrefabsData.Get("MoneyCash"), pos, Quaternion.identity).GetComponent<MoneyCash>();
        if (cash != null)
        {
            cash.LifeTime = Random.Range(15, 20f);
            cash.Count = count < 0 ? cash.Count : count;
            cash.Burn(true);
        }
    }

    public static void DropGems(int count, ref Vector3 pos)
    {
        // Gems sit 0.5 above the terrain hit, and their count is used as given without a negative
        // check.
        pos.y = ControllerTerrain.GetMeshHeightByRaycast(pos) + 0.5f;
        GemsCash cash = Object.Instantiate(PrefabsData.Get("GemsCash"), pos, Quaternion.identity).GetComponent<GemsCash>();
        if (cash != null)
        {
            cash.LifeTime = Random.Range(15, 20f);
            cash.Count = count;
            cash.Burn(true);
        }
    }
}
