using UnityEngine;
using Xunit;

public class WeaponTests : GameTest
{
    // A character as a scene holds it: a body with a right-hand anchor and an inventory. Call
    // inside EngineLoop.Build.
    static CharacterInfo Character(string name, Vector3 position)
    {
        var body = new GameObject(name);
        body.transform.position = position;
        body.AddComponent<Animator>();
        body.AddComponent<CapsuleCollider>();
        body.AddComponent<LifeControl>();
        new GameObject("Body").AddComponent<SkinnedMeshRenderer>().transform.SetParent(body.transform, false);
        var hand = new GameObject("Hand");
        hand.transform.SetParent(body.transform, false);
        hand.transform.localPosition = new Vector3(0, 1, 0.5f);
        var inventory = body.AddComponent<CharacterInventory>();
        SerializedFields.Set(inventory, "OverrideAnchors", new DefCharAnchors { RightHand = hand.transform });
        var info = body.AddComponent<CharacterInfo>();
        // Else it binds the inventory to a combat control and looks for a Fists prefab.
        SerializedFields.Set(info, "BindInvVSCombat", false);
        body.AddComponent<CharacterEffectReceiver>();
        return info;
    }

    // The hit and projectile managers, a shooter at the origin holding a gun of this kind (its
    // view added by addView) and a target 10 units ahead of the gun.
    static (TGun gun, GlobalWeapon weapon, LifeControl target) Range<TGun>(WeaponsKinds kind, System.Action<GameObject> addView)
        where TGun : PropertiesWeapon
    {
        CharacterInfo shooter = null, target = null;
        TGun gun = null;
        EngineLoop.Build(() =>
        {
            new GameObject("ManagerEffects").AddComponent<ManagerEffects>();
            var bullet = new GameObject("Bullet");
            bullet.AddComponent<Projectile>();
            Resources.AsPrefab(bullet);
            var projectiles = new GameObject("ManagerProjectile").AddComponent<ManagerProjectile>();
            SerializedFields.Set(projectiles, "m_Prefabs", new[] { bullet });
            shooter = Character("Shooter", Vector3.zero);
            target = Character("Target", new Vector3(0, 1, 10));
            var g = new GameObject("Gun");
            addView(g);
            gun = g.AddComponent<TGun>();
        });
        var weapon = new GlobalWeapon(StaticDataObjects.Weapons.GetInfo((int)kind).Info);
        gun.Initialize(shooter, weapon);
        EngineLoop.Step();
        return (gun, weapon, target.LifeControl);
    }

    [Fact]
    public void FiredGunUsesACageRoundHitsTheTargetAndReloadsFromStock()
    {
        var (gun, weapon, target) = Range<PropertiesWeapon>(WeaponsKinds.G_17, g => g.AddComponent<ViewGun>());
        weapon.AddCountAmmo(20);
        weapon.ReloadCage();

        Assert.True(gun.Fire());
        Assert.Equal(16, weapon.Ammo.CurCountAmmoInCage);
        EngineLoop.Run(2);
        Assert.Equal(90f, target.CurrentHealth);

        // The next shot waits for the time between shots (0.3 s).
        Assert.False(gun.Fire());
        while (!weapon.IsEmptyCage)
        {
            gun.Fire();
            EngineLoop.Step();
        }
        EngineLoop.Run(10);
        Assert.True(gun.Reload());
        Assert.Equal(1, gun.IsReload);
        EngineLoop.Run(37);
        Assert.Equal(0, gun.IsReload);
        Assert.Equal(3, weapon.Ammo.CurCountAmmoInCage);
        Assert.Equal(0, weapon.Ammo.CountAmmo);
    }

    [Fact]
    public void AnEmptyGunOnlyClicksAndReloadIsRefusedBetweenShotsAndWithAFullCage()
    {
        var (gun, weapon, target) = Range<PropertiesWeapon>(WeaponsKinds.G_17, g => g.AddComponent<ViewGun>());

        // No rounds: the trigger is taken (the gun waits as after a shot) but nothing flies.
        Assert.True(gun.Fire());
        Assert.False(gun.Reload());
        EngineLoop.Run(15);
        Assert.Equal(100f, target.CurrentHealth);

        weapon.AddCountAmmo(17);
        weapon.ReloadCage();
        Assert.False(gun.Reload());
        Assert.Equal(0, gun.IsReload);
    }

    // Holds the trigger as the character's combat does: Fire in every Update, until a shot.
    class Trigger : MonoBehaviour
    {
        public PropertiesWeapon Gun;

        void Update()
        {
            if (Gun.Fire())
                enabled = false;
        }
    }

    [Fact]
    public void AMinigunFiresOnlyOnceItsBarrelsHaveSpunUp()
    {
        var (gun, weapon, target) = Range<PropertiesWeaponMinigun>(WeaponsKinds.M134, g =>
        {
            var barrels = new GameObject("Barrels");
            barrels.transform.SetParent(g.transform, false);
            SerializedFields.Set(g.AddComponent<ViewMinigun>(), "m_Barrels", barrels.transform);
        });
        weapon.AddCountAmmo(200);
        weapon.ReloadCage();

        Trigger trigger = null;
        EngineLoop.Build(() => trigger = new GameObject("Trigger").AddComponent<Trigger>());
        trigger.Gun = gun;
        // Spin-up takes PreAttackDelay (1 s) of holding the trigger; the cage is untouched till then.
        int frames = 0;
        for (; trigger.enabled && frames < 60; frames++)
        {
            Assert.Equal(200, weapon.Ammo.CurCountAmmoInCage);
            EngineLoop.Step();
        }
        Assert.InRange(frames, 30, 32);
        Assert.Equal(199, weapon.Ammo.CurCountAmmoInCage);
        EngineLoop.Run(2);
        Assert.Equal(88f, target.CurrentHealth);
    }

    [Fact]
    public void ThePlayersWeaponsAndAmmoAreKeptInThePlayerDataForTheNextCharacter()
    {
        CharacterInfo first = null;
        EngineLoop.Build(() => first = Character("Player", Vector3.zero));
        var control = new PlayerWeaponControl();
        control.Init(first);
        // Ammo of a weapon the player lacks gives the weapon first.
        control.AddWeaponAmmo(WeaponsKinds.G_17, 20, true);
        first.Inventory.Weapons.GetWeapon(WeaponsKinds.G_17).AddCageAmmo(-2);
        Assert.Equal(18, StaticData.PD.Weapons[(int)WeaponsKinds.G_17]);
        StaticData.SavePlayerData();

        StaticData.LoadPlayerData();
        CharacterInfo next = null;
        EngineLoop.Build(() => next = Character("Player", Vector3.zero));
        new PlayerWeaponControl().Init(next);
        var g17 = next.Inventory.Weapons.GetWeapon(WeaponsKinds.G_17);
        Assert.Equal(17, g17.Ammo.CurCountAmmoInCage);
        Assert.Equal(1, g17.Ammo.CountAmmo);
    }
}
