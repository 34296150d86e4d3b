using UnityEngine;

public sealed class ClothFamily : ImprovedObjectsFamily<ClothInfo>,
    IPoolByIntIDSimpleReturn<ClothInfo> {

    /// <summary>
    /// -1 means nothing is chosen.
    /// </summary>
    private int curChooseType = -1;
    public ClothFamily(int type, int defCurrent = -1, int capacity = 5) : base(type, capacity: capacity) {
        ObjectModule = this;
        curChooseType = defCurrent;
    }

    /// <summary>
    /// Текущий выбранный тип в семействе.
    /// </summary>
    public int CurrentChooseType { get { return curChooseType; } }
    /// <summary>
    /// Требуется правильно ставить значения с помощью этой функции.
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool ChangeCurrentChooseType(int id) {
        // -1 clears the choice and returns false, the same result as an unknown id. An unknown id
        // leaves the choice unchanged.
        if(id == -1) {
            curChooseType = id;
            return false;
        }
        int index;
        var b = GetIndexByID(id, out index);
        if(b) {
            curChooseType = id;
        }
        return b;
    }
    
    /// <summary>
    /// Проверка при получении объекта. Т.к. Один массив ID подтипов - это набор типов.
    /// </summary>
    /// <param name="id"></param>
    /// <param name="obj"></param>
    /// <returns></returns>
    protected override bool CheckID(int id, ClothInfo obj) {
        return obj.ID == id;
    }

    #region POOLBYINTSIMPLERETURN
    public bool Return(ClothInfo obj) { return true; }

    /// <summary>
    /// Получение объекта из семейства.
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public ClothInfo Get(int id) {
        // Items come from static data rather than being created here. TryGet fails only when that
        // lookup gives null.
        return StaticDataObjects.Clothes.GetInfo(id);
    }

    /// <summary>
    /// Попытка получения объекта.
    /// </summary>
    /// <param name="id"></param>
    /// <param name="obj"></param>
    /// <returns></returns>
    public bool TryGet(int id, out ClothInfo obj) {
        obj = Get(id);
        return obj != null;
    }
    #endregion
}
