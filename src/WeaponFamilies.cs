/*
 * Collection of WeaponsFamily objects, found by weapon subtype, that serves as its own pool and as
 * the switcher from type to subtype via StaticDataObjects.Weapons. It sets the chosen weapon in a
 * family and copies chosen or available weapons into caller buffers. Buffers are filled from the
 * last family backwards and filling stops when the buffer is full.
 */
using UnityEngine;

public sealed class WeaponFamilies : Families<WeaponsFamily, GlobalWeapon>,
    IPoolByIntIDSimpleReturn<WeaponsFamily>, ISwitcherIDs {
    public WeaponFamilies(int cap = 5)
        : base(1, capacity: cap)
    {
        ObjectModule = this;
        switcher = this;
    }

    protected override bool CheckID(int id, WeaponsFamily obj) {
        return obj.ID == id;
    }

    /// <summary>
    /// Установка выбранного subtype на любое предоставленное значение оружия.
    /// </summary>
    /// <param name="type"></param>
    /// <param name="subtype"></param>
    /// <returns></returns>
    public bool SetCurrentChosenSubtype(int type, int subtype) {
        WeaponsFamily family;
        // The family is found by subtype; the call fails if the type isn't in that family.
        if(TryGetObject(subtype, out family)) {
            return family.SetCurrentChosenType(type);
        }
        return false;
    }
    /// <summary>
    /// Установка выбранного subtype на любое предоставленное значение оружия, которые будет сконвертировано тут в subtype.
    /// </summary>
    /// <param name="type"></param>
    /// <returns></returns>
    public bool SetCurrentChosenSubtypeByType(int type) {
        int subtype;
        // The type is first converted to its subtype; false if there is no mapping.
        if(SubtypeByType(type, out subtype)) {
            return SetCurrentChosenSubtype(type, subtype);
        }
        return false;
    }
    /// <summary>
    /// Проверка subtype, который был выбран.
    /// </summary>
    /// <param name="subtype"></param>
    /// <returns></returns>
    public bool CheckCurrentChosenSubtype(int subtype) {
        WeaponsFamily family;
        // Only reports whether a family exists for the subtype, not whether it has a chosen
        // weapon.
        return TryGetObject(subtype, out family);
    }
    /// <summary>
    /// Получить выбранное оружие для subtype.
    /// </summary>
    /// <param name="subtype"></param>
    /// <returns></returns>
    public GlobalWeapon GetChosenWeapon(int subtype) {
        WeaponsFamily family;
        if(TryGetObject(subtype, out family)) {
            return family.CurrentChosen;
        }
        return null;
    }
    /// <summary>
    /// Получить выбранное оружие в классе. Возвращает количество записанных элементов.
    /// </summary>
    /// <returns></returns>
    public int GetCurrentChoosedInFamilies(ref GlobalWeapon[] allCurrentChoosedInFamilies) {
        // A null or empty buffer returns 0 without writing.
        if(allCurrentChoosedInFamilies == null || allCurrentChoosedInFamilies.Length == 0) return 0;
        int max = allCurrentChoosedInFamilies.Length;
        int count = 0;
        // Families whose chosen type is -1 are skipped; with a buffer of 2 and three families that
        // each have a choice, only the last two are written.
        for(int i = Count - 1; i >= 0; --i) {
            if(count == max) break;
            var family = Objects[i];
            if(family.CurrentChosenType != -1) {
                allCurrentChoosedInFamilies[count++] = family.CurrentChosen;
            }
        }
        return count;
    }
    public int GetAllWeaponsInFamily(int subtype, ref GlobalWeapon[] allCurrentChoosedInFamilies) {
        if(allCurrentChoosedInFamilies == null || allCurrentChoosedInFamilies.Length == 0) return 0;
        WeaponsFamily family;
        if(TryGetObject(subtype, out family)) {
            // Writes from position 0, overwriting the start of the buffer.
            return family.GetAll(ref allCurrentChoosedInFamilies, 0);
        }
        return 0;
    }

    public int GetAllWeapons(ref GlobalWeapon[] allCurrentChoosedInFamilies) {
        if(allCurrentChoosedInFamilies == null || allCurrentChoosedInFamilies.Length == 0) return 0;
        int max = allCurrentChoosedInFamilies.Length;
        int index = 0;
        for(int i = Count - 1; i >= 0; --i) {
            if(index == max) break;
            // Each family writes from the current index and returns how many it added; with a
            // buffer of 4, families of 3 then 2 write 3 then 1.
            index += Objects[i].GetAll(ref allCurrentChoosedInFamilies, index);
        }
        return index;
    }

    #region POOLBYINTSIMPLERETURN

    public bool Return(WeaponsFamily obj) { return true; }

    public WeaponsFamily Get(int id) {
        // Always builds a new family; Return does nothing, so nothing is pooled.
        return new WeaponsFamily(id);
    }

    public bool TryGet(int id, out WeaponsFamily obj) {
        obj = Get(id);
        return obj != null;
    }

    #endregion

    public bool OneIdToOtherId(int id, out int otherID) {
        return StaticDataObjects.Weapons.SubtypeByType(id, out otherID);
    }
}
