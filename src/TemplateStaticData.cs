using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A catalogue: items (Info) found by their ID, categories (Data) found by theirs, and per prefab
/// type one prefab per item, loaded from Resources the first time it is asked for.
/// </summary>
public abstract class TemplateStaticData<TInfo, TData> where TInfo : IdentifierClass where TData : TemplateData<TInfo>
{
    private readonly Dictionary<int, TInfo> infos;
    private readonly Dictionary<int, TData> datas;
    private readonly Dictionary<int, string>[] prefabPaths;
    private readonly Dictionary<int, GameObject>[] prefabs;

    /// <summary>
    /// countTypePrefabs is the number of prefab sets; Init then fills the catalogue.
    /// </summary>
    protected TemplateStaticData(int countTypePrefabs)
    {
        prefabPaths = new Dictionary<int, string>[countTypePrefabs];
        prefabs = new Dictionary<int, GameObject>[countTypePrefabs];
        for (int i = 0; i < countTypePrefabs; i++)
        {
            prefabPaths[i] = new Dictionary<int, string>();
            prefabs[i] = new Dictionary<int, GameObject>();
        }

        List<TInfo> itemsList;
        List<TData> categoryList;
        Init(out itemsList, out categoryList);

        infos = new Dictionary<int, TInfo>(itemsList.Count);
        for (int i = 0; i < itemsList.Count; i++)
        {
            infos[itemsList[i].ID] = itemsList[i];
        }
        datas = new Dictionary<int, TData>(categoryList.Count);
        for (int i = 0; i < categoryList.Count; i++)
        {
            datas[categoryList[i].ID] = categoryList[i];
        }
    }

    protected abstract void Init(out List<TInfo> itemsList, out List<TData> categoryList);

    /// <summary>
    /// Sets the Resources path of each item's prefab of one type: path followed by the item's ID
    /// (by its Name when byName). Unless lazy, the prefabs are loaded now.
    /// </summary>
    protected void InitPrefabs(int type, List<TInfo> items, string path, bool byName, bool lazy)
    {
        for (int i = 0; i < items.Count; i++)
        {
            TInfo item = items[i];
            string fullPath = path + (byName ? item.Name : item.ID.ToString());
            prefabPaths[type][item.ID] = fullPath;
            if (!lazy)
            {
                prefabs[type][item.ID] = Resources.Load<GameObject>(fullPath);
            }
        }
    }

    /// <summary>
    /// Null for an unknown ID.
    /// </summary>
    public TInfo GetInfo(int id)
    {
        TInfo info;
        infos.TryGetValue(id, out info);
        return info;
    }

    /// <summary>
    /// Null for an unknown category.
    /// </summary>
    public TData GetData(int id)
    {
        TData data;
        datas.TryGetValue(id, out data);
        return data;
    }

    /// <summary>
    /// The prefab of an item, type 0 by default; null when the item has no prefab of that type or
    /// it is not in Resources (a failed load is tried again on the next call).
    /// </summary>
    public GameObject GetPrefab(int id, int type = 0)
    {
        GameObject prefab;
        if (prefabs[type].TryGetValue(id, out prefab) && prefab != null)
        {
            return prefab;
        }
        string path;
        if (!prefabPaths[type].TryGetValue(id, out path))
        {
            return null;
        }
        prefab = Resources.Load<GameObject>(path);
        if (prefab != null)
        {
            prefabs[type][id] = prefab;
        }
        return prefab;
    }

    /// <summary>
    /// The category (Type) of the item with this ID; false for an unknown ID.
    /// </summary>
    public bool SubtypeByType(int id, out int subtype)
    {
        TInfo info = GetInfo(id);
        subtype = info != null ? info.Type : -1;
        return info != null;
    }
}
