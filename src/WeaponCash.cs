/*
 * Weapon pickup spawned by DropObjectInfo.DropWeapon. Set stores the ammo count, lifetime and
 * kind, then builds the weapon model. On entry with a positive Count, the ammo goes into the
 * player's weapon inventory and a fly label shows the weapon's subtype sprite. The pickup is then
 * destroyed.
 */
using UnityEngine;

public class WeaponCash : DropObject
{
    public WeaponsKinds TypeWeapon;
    ManagerTakenFlyView.ParamsTakenFlyView m_FlyParams = new ManagerTakenFlyView.ParamsTakenFlyView();

    protected override bool ConditionsTakeDropObject(GameObject sender)
    {
        return ConditionsPredicates.ConditionsEnterPlayerOrPlayerVehicle(sender);
    }

    /// <summary>
    /// Call before Burn(true), since the timer reads LifeTime when it starts.
    /// </summary>
    public void Set(WeaponsKinds type, int count, float lifeTime)
    {
        Count = count;
        LifeTime = lifeTime;
        TypeWeapon = type;
        GameObject weaponModel = Instantiate(StaticDataObjects.Weapons.GetPrefab((int)TypeWeapon, 1));
        // The model goes under a child named "Model", or under the root when no such child exists.
        Transform modelTF = transform.Find("Model");
        if (modelTF == null) modelTF = transform;
        // World pose is kept on reparenting, then localPosition moves the model to its parent's
        // origin.
        weaponModel.transform.SetParent(modelTF, true);
        weaponModel.transform.localPosition = Vector3.zero;
    }

    void AddFly()
    {
        m_FlyParams.Position = transform.position;
        m_FlyParams.Text = Count.ToString();
        m_FlyParams.Positiv = Count >= 0;
        WeaponsSubTypes w = StaticDataObjects.Weapons.SubtypeByType(TypeWeapon);
        m_FlyParams.Sprite = MonoSingleton<SpriteData>.I.GetWeaponSpriteInfo(w).Get(true);
        ManagerTakenFlyView.S_Add(m_FlyParams);
    }

    protected override void EnterToTrigger(GameObject sender)
    {
        if (Count > 0 && MonoSingleton<PlayerController>.Can)
        {
            MonoSingleton<PlayerController>.I.PlayerTarget.Inventory.Weapons.AddWeaponAmmo(TypeWeapon, Count);
            AddFly();
        }
        InstantBurn();
    }

    protected override void ExitFromTrigger()
    {

    }
}
