using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's data PD, kept as JSON in PlayerPrefs under PlayerDataKey, and the string records
/// other classes save with it. Loaded before the first scene (EndLoadPD follows); SavePlayerData
/// writes it. SavePD is raised on each change of PD and after each save, so SaveDataController
/// saves again one interval later.
/// </summary>
public static class StaticData
{
    public const string PlayerDataKey = "PlayerData";

    /// <summary>
    /// Money shows six digits.
    /// </summary>
    public const int MaxMoney = 999999;
    public const float MaxPlayerHealth = 100f;
    public const float MaxPlayerArmor = 100f;

    /// <summary>
    /// Russian text on; texts already built keep their language when it changes.
    /// </summary>
    public static bool RUL = Application.systemLanguage == SystemLanguage.Russian;

    public static event Action EndLoadPD;
    public static event Action SavePD;

    private class SaveRecord
    {
        public Action<string> Load;
        public Func<string> Save;
    }

    private static readonly Dictionary<string, SaveRecord> records = new Dictionary<string, SaveRecord>();

    private static PlayerData pd;

    /// <summary>
    /// Loads the data on first use if LoadPlayerData has not run yet.
    /// </summary>
    public static PlayerData PD
    {
        get
        {
            if (pd == null)
            {
                LoadPlayerData();
            }
            return pd;
        }
    }

    /// <summary>
    /// Reads PD from PlayerPrefs (a new PlayerData when nothing or nothing readable is saved), hands
    /// each registered record its saved string and raises EndLoadPD.
    /// </summary>
    [RuntimeInitializeOnLoadMethod(RuntimeInitializeLoadType.BeforeSceneLoad)]
    public static void LoadPlayerData()
    {
        PlayerData loaded = null;
        string json = PlayerPrefs.GetString(PlayerDataKey, string.Empty);
        if (!string.IsNullOrEmpty(json))
        {
            try
            {
                loaded = JsonUtility.FromJson<PlayerData>(json);
            }
            catch (ArgumentException e)
            {
                Debug.LogError(typeof(StaticData) + " error: saved player data unreadable, starting anew. " + e.Message);
            }
        }
        pd = loaded ?? new PlayerData();
        pd.UnpackAfterLoad();

        foreach (KeyValuePair<string, SaveRecord> pair in new List<KeyValuePair<string, SaveRecord>>(records))
        {
            if (pair.Value.Load != null)
            {
                pair.Value.Load(GetElement(pair.Key, string.Empty));
            }
        }

        if (EndLoadPD != null)
        {
            EndLoadPD();
        }
    }

    /// <summary>
    /// Takes each record's string from its save callback and writes PD to PlayerPrefs.
    /// </summary>
    public static void SavePlayerData()
    {
        PlayerData data = PD;
        foreach (KeyValuePair<string, SaveRecord> pair in records)
        {
            if (pair.Value.Save != null)
            {
                data.Records[pair.Key] = pair.Value.Save();
            }
        }
        data.PackForSave();
        PlayerPrefs.SetString(PlayerDataKey, JsonUtility.ToJson(data));
        PlayerPrefs.Save();
        ChangedPD();
    }

    /// <summary>
    /// Registers a string record: load (may be null) gets the saved string, empty when none, at
    /// once and after each load; save (may be null) gives the string to write. A key already
    /// registered is kept unless replaceIfExist; false then.
    /// </summary>
    public static bool AddSaveRecord(string key, Action<string> load, Func<string> save, bool replaceIfExist)
    {
        if (records.ContainsKey(key) && !replaceIfExist)
        {
            return false;
        }
        records[key] = new SaveRecord { Load = load, Save = save };
        if (load != null)
        {
            load(GetElement(key, string.Empty));
        }
        return true;
    }

    /// <summary>
    /// The saved string of a record, or defaultValue.
    /// </summary>
    public static string GetElement(string key, string defaultValue)
    {
        string value;
        return PD.Records.TryGetValue(key, out value) ? value : defaultValue;
    }

    /// <summary>
    /// Drops a record's callbacks and its saved string.
    /// </summary>
    public static void RemoveRecord(string key)
    {
        records.Remove(key);
        PD.Records.Remove(key);
    }

    internal static void ChangedPD()
    {
        if (SavePD != null)
        {
            SavePD();
        }
    }
}
