using UnityEngine;

public sealed class WeaponsFamily : ImprovedObjectsFamily<GlobalWeapon>,
    IPoolByIntIDSimpleReturn<GlobalWeapon> {

    /// <summary>
    /// -1 means nothing is chosen.
    /// </summary>
    private int curChosenType = -1;
    public WeaponsFamily(int subtype, int capacity = 5) : base(subtype, capacity: capacity) {
        ObjectModule = this;
    }
    protected override bool CheckID(int id, GlobalWeapon obj) {
        return obj.Info.ID == id;
    }
    public override bool AddObject(int id) {
        // Read before adding, so the first weapon added becomes the chosen one.
        int countBefore = Count;
        if(base.AddObject(id)) {
            if(countBefore == 0) curChosenType = id;
            return true;
        }
        return false;
    }
    public override bool RemoveObject(int id) {
        // Removing the chosen weapon moves the choice to the first remaining weapon, or to -1 when
        // none are left.
        if(base.RemoveObject(id)) {
            if(curChosenType == id) {
                if(Count == 0) curChosenType = -1;
                else curChosenType = Objects[0].TYPE;
            }
            return true;
        }
        return false;
    }
    /// <summary>
    /// Мы устанавливаем проверку по наличие. Таким образом, те слоты что НЕ наличествуют
    /// в счете изначально, не отображаются в реальности.
    /// 
    /// Определяет количество объектов в семействе при инициализации.
    /// </summary>
    public override int Count {
        // Counts only objects with Available above zero. A family whose weapons all have Available
        // 0 counts as empty, so the next weapon added becomes chosen.
        get {
            int count = 0;
            for(int i = lastIndex - 1; i >= 0; --i) {
                if(Objects[i].Available > 0) {
                    ++count;
                }
            }
            return count;
        }
    }

    /// <summary>
    /// Текущий выбранный тип в семействе.
    /// </summary>
    public int CurrentChosenType { get { return curChosenType; } }
    /// <summary>
    /// Требуется правильно ставить значения с помощью этой функции.
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    public bool SetCurrentChosenType(int id) {
        int index;
        bool exist = GetIndexByID(id, out index);
        if(exist) {
            curChosenType = id;
        }
        return exist;
    }

    /// <summary>
    /// ПОЛУЧИТЬ ВСЕ чего-то там, по факту по факту == Count
    /// </summary>
    /// <param name="allCurrentChoosedInFamilies"></param>
    /// <returns></returns>
    public int GetAll(ref GlobalWeapon[] allCurrentChoosedInFamilies, int curCount) {
        // Writes from curCount onward and stops at the array end. Example: curCount 3, array
        // length 5 and Count 4 write 2 weapons and return 2.
        if(allCurrentChoosedInFamilies == null || allCurrentChoosedInFamilies.Length == 0) return 0;
        int max = allCurrentChoosedInFamilies.Length;
        int count = 0;
        for(int i = lastIndex - 1; i >= 0; --i) {
            if(Objects[i].Available <= 0) continue;
            if(curCount + count >= max) break;
            allCurrentChoosedInFamilies[curCount + count] = Objects[i];
            ++count;
        }
        return count;
    }


    /// <summary>
    /// Получене текущего выбранного объекта.
    /// </summary>
    public GlobalWeapon CurrentChosen { get { return GetObject(curChosenType); } }

    #region POOLBYINTSIMPLERETURN

    public bool Return(GlobalWeapon obj) { return true; }

    public GlobalWeapon Get(int id) {
        // Builds a new GlobalWeapon from static weapon info on every call.
        return new GlobalWeapon(StaticDataObjects.Weapons.GetInfo(id).Info);
    }

    public bool TryGet(int id, out GlobalWeapon obj) {
        obj = Get(id);
        return obj != null;
    }

    #endregion
}
