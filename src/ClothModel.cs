using UnityEngine;

/// <summary>
/// Модель одежки.
/// </summary>
[System.Serializable]
public class ClothModel : Model
{
    public ClothKinds Kind;

    /// <summary>
    /// Просмотр статистики одежды.
    /// </summary>
    public override Stats[] ViewStats()
    {
        return StaticDataObjects.Clothes.ViewStats(Kind);
    }

    /// <summary>
    /// Создание модели одежды для показа.
    /// </summary>
    public override GameObject GetObject()
    {
        // The prefab is looked up by the LeftUpperLeg bone index as the display piece.
        return Object.Instantiate(StaticDataObjects.Clothes.GetPrefab((int)Kind, (int)HumanBodyBones.LeftUpperLeg));
    }

    /// <summary>
    /// Пустая строка, у одежды нет количества.
    /// </summary>
    public override string GetCount()
    {
        return string.Empty;
    }

    /// <summary>
    ///Инициализация. Указываем базовые значения для переменных вручную.
    /// </summary>
    public override void Init()
    {
        // Kind is overwritten with data.ID, so the stored kind follows the static data entry.
        IdentifierClass data = StaticDataObjects.Clothes.GetInfo((int)Kind);

        ID = data.ID;

        Name = data.Name;

        Kind = (ClothKinds)data.ID;
    }
}
