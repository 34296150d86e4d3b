using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's progress (StaticData.PD). Setting a value raises StaticData.SavePD. Dictionaries
/// are not serialized: PackForSave copies them into the key and value lists that are, and
/// UnpackAfterLoad copies them back.
/// </summary>
[Serializable]
public class PlayerData
{
    [SerializeField]
    private int m_Money;
    [SerializeField]
    private int m_Gems;
    [SerializeField]
    private float m_CurrentHealth = StaticData.MaxPlayerHealth;
    [SerializeField]
    private float m_CurrentArmor;
    [SerializeField]
    private int m_CountHealthPackage;
    [SerializeField]
    private int m_CountArmorPackage;
    [SerializeField]
    private float m_Music = 1f;
    [SerializeField]
    private float m_Sound = 1f;

    /// <summary>
    /// Per ClothesSlotType value, the ClothKinds worn there, or -1.
    /// </summary>
    public List<int> ClothesOnHero = new List<int>();

    /// <summary>
    /// Per ClothKinds value (every kind is a key): 1 owned, 0 taken off the list, -1 never had.
    /// </summary>
    [NonSerialized]
    public Dictionary<int, int> Clothes = new Dictionary<int, int>();

    /// <summary>
    /// Owned weapons: WeaponsKinds value to its ammo.
    /// </summary>
    [NonSerialized]
    public Dictionary<int, int> Weapons = new Dictionary<int, int>();

    /// <summary>
    /// WeaponsKinds value to the skin IDs opened for it.
    /// </summary>
    [NonSerialized]
    public Dictionary<int, List<int>> OpenedSkinWeapons = new Dictionary<int, List<int>>();

    [NonSerialized]
    public Dictionary<string, int> GlobalRegisteredEventsKeys = new Dictionary<string, int>();

    /// <summary>
    /// The string records of StaticData.AddSaveRecord, by key.
    /// </summary>
    [NonSerialized]
    internal Dictionary<string, string> Records = new Dictionary<string, string>();

    [SerializeField]
    private List<int> m_ClothesKeys = new List<int>();
    [SerializeField]
    private List<int> m_ClothesValues = new List<int>();
    [SerializeField]
    private List<int> m_WeaponsKeys = new List<int>();
    [SerializeField]
    private List<int> m_WeaponsValues = new List<int>();
    /// <summary>
    /// One pair (kind, skin) per opened skin.
    /// </summary>
    [SerializeField]
    private List<int> m_SkinKinds = new List<int>();
    [SerializeField]
    private List<int> m_SkinIDs = new List<int>();
    [SerializeField]
    private List<string> m_EventsKeys = new List<string>();
    [SerializeField]
    private List<int> m_EventsValues = new List<int>();
    [SerializeField]
    private List<string> m_RecordsKeys = new List<string>();
    [SerializeField]
    private List<string> m_RecordsValues = new List<string>();

    public PlayerData()
    {
        for (int i = 0; i < ClothStaticData.CountKinds; i++)
        {
            Clothes.Add(i, -1);
        }
        for (int i = 0; i < ClothStaticData.CountSlotType; i++)
        {
            ClothesOnHero.Add(-1);
        }
    }

    /// <summary>
    /// Kept between 0 and StaticData.MaxMoney.
    /// </summary>
    public int Money
    {
        get { return m_Money; }
        set { m_Money = Mathf.Clamp(value, 0, StaticData.MaxMoney); StaticData.ChangedPD(); }
    }

    /// <summary>
    /// Never below 0.
    /// </summary>
    public int Gems
    {
        get { return m_Gems; }
        set { m_Gems = Mathf.Max(value, 0); StaticData.ChangedPD(); }
    }

    public float CurrentHealth
    {
        get { return m_CurrentHealth; }
        set { m_CurrentHealth = value; StaticData.ChangedPD(); }
    }

    public float CurrentArmor
    {
        get { return m_CurrentArmor; }
        set { m_CurrentArmor = value; StaticData.ChangedPD(); }
    }

    public int CountHealthPackage
    {
        get { return m_CountHealthPackage; }
        set { m_CountHealthPackage = Mathf.Max(value, 0); StaticData.ChangedPD(); }
    }

    public int CountArmorPackage
    {
        get { return m_CountArmorPackage; }
        set { m_CountArmorPackage = Mathf.Max(value, 0); StaticData.ChangedPD(); }
    }

    /// <summary>
    /// Music volume, 0..1.
    /// </summary>
    public float Music
    {
        get { return m_Music; }
        set { m_Music = value; StaticData.ChangedPD(); }
    }

    /// <summary>
    /// Sound volume, 0..1.
    /// </summary>
    public float Sound
    {
        get { return m_Sound; }
        set { m_Sound = value; StaticData.ChangedPD(); }
    }

    internal void PackForSave()
    {
        Pack(Clothes, m_ClothesKeys, m_ClothesValues);
        Pack(Weapons, m_WeaponsKeys, m_WeaponsValues);
        Pack(GlobalRegisteredEventsKeys, m_EventsKeys, m_EventsValues);
        Pack(Records, m_RecordsKeys, m_RecordsValues);
        m_SkinKinds.Clear();
        m_SkinIDs.Clear();
        foreach (KeyValuePair<int, List<int>> pair in OpenedSkinWeapons)
        {
            for (int i = 0; i < pair.Value.Count; i++)
            {
                m_SkinKinds.Add(pair.Key);
                m_SkinIDs.Add(pair.Value[i]);
            }
        }
    }

    internal void UnpackAfterLoad()
    {
        Unpack(Clothes, m_ClothesKeys, m_ClothesValues);
        Unpack(Weapons, m_WeaponsKeys, m_WeaponsValues);
        Unpack(GlobalRegisteredEventsKeys, m_EventsKeys, m_EventsValues);
        Unpack(Records, m_RecordsKeys, m_RecordsValues);
        for (int i = 0; i < m_SkinKinds.Count && i < m_SkinIDs.Count; i++)
        {
            List<int> skins;
            if (!OpenedSkinWeapons.TryGetValue(m_SkinKinds[i], out skins))
            {
                skins = new List<int>();
                OpenedSkinWeapons.Add(m_SkinKinds[i], skins);
            }
            skins.Add(m_SkinIDs[i]);
        }
    }

    private static void Pack<K, V>(Dictionary<K, V> from, List<K> keys, List<V> values)
    {
        keys.Clear();
        values.Clear();
        foreach (KeyValuePair<K, V> pair in from)
        {
            keys.Add(pair.Key);
            values.Add(pair.Value);
        }
    }

    private static void Unpack<K, V>(Dictionary<K, V> into, List<K> keys, List<V> values)
    {
        for (int i = 0; i < keys.Count && i < values.Count; i++)
        {
            into[keys[i]] = values[i];
        }
    }
}
