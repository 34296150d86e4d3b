/*
 * Applies preset health, armor and immortality/invulnerability values to an object's life
 * component. LifeControlInfo bundles the values with one flag per group, and the static Set
 * applies only the groups whose flag is on. OverrideLifeControlOnSpawn keeps the same values in
 * inspector fields. At Start it either applies them once to the object from a sibling
 * IInstanceGetObject and then removes itself, or, when a BatchSpawnerIterative sits on the same
 * object, applies them to each object that spawner reports.
 */
using UnityEngine;

[System.Serializable]
public struct LifeControlInfo
{
    public bool SetHP;
    public float CurrentHP;
    public float MaxHP;

    public bool SetArmor;
    public float CurrentArmor;
    public float MaxArmor;

    public bool IsOptions;
    public bool Immortal;
    public bool Invulnerable;

    /// <summary>
    /// The three option flags start false, so SetOptions must be called afterwards for Set to touch
    /// Immortal or Invulnerable.
    /// </summary>
    public LifeControlInfo(bool setHP, float currentHP, float maxHP,
        bool setArmor, float currentArmor, float maxArmor)
    {
        SetHP = setHP;
        CurrentHP = currentHP;
        MaxHP = maxHP;

        SetArmor = setArmor;
        CurrentArmor = currentArmor;
        MaxArmor = maxArmor;

        IsOptions = false;
        Immortal = false;
        Invulnerable = false;
    }

    /// <summary>
    /// IsOptions decides whether Set copies the other two flags at all; with the defaults nothing
    /// about options is applied.
    /// </summary>
    public void SetOptions(bool setOptions = false, bool immortal = false, bool invulnerable = false)
    {
        this.IsOptions = setOptions;
        this.Immortal = immortal;
        this.Invulnerable = invulnerable;
    }
        

}


public class OverrideLifeControl
{
    /// <summary>
    /// Each group is applied on its own; a group whose flag is off keeps the component's current
    /// values.
    /// </summary>
    public static void Set(GameObject go, LifeControlInfo info)
    {
        LifeControl life = go.GetComponent<LifeControl>();

        if(info.SetHP)
            life.SetHealth(info.CurrentHP, 0f, info.MaxHP);

        if(info.SetArmor)
            life.SetArmor(info.CurrentArmor, 0f, info.MaxArmor);

        if(info.IsOptions)
        {
            life.Immortal = info.Immortal;
            life.Invulnerable = info.Invulnerable;
        }
    }
}


public class OverrideLifeControlOnSpawn: MonoBehaviour
{
    [SerializeField] bool SetHP = true;
    [SerializeField] float CurrentHP = 100f;
    [SerializeField] float MaxHP = 100f;

    [SerializeField] bool SetArmor;
    [SerializeField] float CurrentArmor = 50f;
    [SerializeField] float MaxArmor = 50f;

    [SerializeField] bool SetOptions;
    [SerializeField] bool Immortal;
    [SerializeField] bool Invulnerable;

    private void Start()
    {
        BatchSpawnerIterative batchSpawner = GetComponent<BatchSpawnerIterative>();

        // With no batch spawner the values are applied once, right away, and the component then
        // destroys itself, including when no getter or no life component is found.
        if (batchSpawner == null)
        {
            IInstanceGetObject<GameObject> ofw = GetComponent<IInstanceGetObject<GameObject>>();
            if (ofw == null)
            {
                Destroy(this);
                return;
            }

            ILifeControl life = ofw.Get().GetComponent<ILifeControl>();

            if (life == null)
            {
                Destroy(this);                
                return;
            }

            if (SetHP)
                life.SetHealth(CurrentHP, 0f, MaxHP);

            if (SetArmor)
                life.SetArmor(CurrentArmor, 0f, MaxArmor);

            if (SetOptions)
            {
                life.Immortal = Immortal;
                life.Invulnerable = Invulnerable;
            }

            Destroy(this);
        }
        else
        {
            // The component stays attached here, so OnSpawn runs for each later spawn.
            batchSpawner.OnSpawnObj += OnSpawn;
        }
    }

    /// <summary>
    /// Spawned objects without an ILifeControl are skipped.
    /// </summary>
    void OnSpawn(GameObject obj)
    {
        ILifeControl life = obj.GetComponent<ILifeControl>();

        if (life == null)
            return;

        if (SetHP)
            life.SetHealth(CurrentHP, 0f, MaxHP);

        if (SetArmor)
            life.SetArmor(CurrentArmor, 0f, MaxArmor);

        if (SetOptions)
        {
            life.Immortal = Immortal;
            life.Invulnerable = Invulnerable;
        }
    }
}
