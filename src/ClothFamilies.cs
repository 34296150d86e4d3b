/*
 * Collection of ClothFamily objects that serves as its own pool and ID switcher. Get always builds
 * a new ClothFamily and Return does nothing, so nothing is reused. OneIdToOtherId maps a cloth
 * type to its subtype through StaticDataObjects.Clothes.
 */
using UnityEngine;

public sealed class ClothFamilies : Families<ClothFamily, ClothInfo>,
    IPoolByIntIDSimpleReturn<ClothFamily>, ISwitcherIDs {
    public ClothFamilies(int capacity = 5)
        : base(2, capacity: capacity)
    {
        ObjectModule = this;
        switcher = this;
    }

    protected override bool CheckID(int id, ClothFamily obj) {
        return obj.ID == id;
    }

    #region POOLBYINTSIMPLERETURN

    public bool Return(ClothFamily obj) { return true; }

    public ClothFamily Get(int id) {
        return new ClothFamily(id);
    }

    public bool TryGet(int id, out ClothFamily obj) {
        obj = Get(id);
        return obj != null;
    }

    #endregion

    public bool OneIdToOtherId(int id, out int otherID) {
        return StaticDataObjects.Clothes.SubtypeByType(id, out otherID);
    }
}
