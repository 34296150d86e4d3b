using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The rules of the player's guns, on the scene's player holding a G-17 (cage 17, 0.3 s between
// shots, 1.2 s to reload).
public class WeaponTests : GameTest
{
    static PropertiesWeapon TakeG17(int ammo)
    {
        LoadGameScene();
        PlayerController.I.ControlWeapon.AddWeaponAmmo(WeaponsKinds.G_17, ammo, true);
        PlayerController.I.ControlWeapon.SetCurrentWeapon(WeaponsKinds.G_17);
        EngineLoop.Run(20);
        return (PropertiesWeapon)Player.Info.CombatControl.Weapon;
    }

    static GlobalWeapon G17 => PlayerController.I.ControlWeapon.CurrentWeapon;

    [Fact]
    public void AShotWaitsForTheTimeBetweenShotsAndAnEmptyCageReloadsFromStock()
    {
        var gun = TakeG17(20);
        Assert.True(gun.Fire());
        Assert.Equal(16, G17.Ammo.CurCountAmmoInCage);
        // Refused between shots, for a shot and for a reload.
        Assert.False(gun.Fire());
        Assert.False(gun.Reload());
        while (!G17.IsEmptyCage)
        {
            gun.Fire();
            EngineLoop.Step();
        }
        EngineLoop.Run(10);
        Assert.True(gun.Reload());
        EngineLoop.Run(37);
        Assert.Equal(0, gun.IsReload);
        Assert.Equal(3, G17.Ammo.CurCountAmmoInCage);
        Assert.Equal(0, G17.Ammo.CountAmmo);
    }

    [Fact]
    public void AnEmptyGunOnlyClicksAndAFullCageIsNotReloaded()
    {
        var gun = TakeG17(17);
        Assert.False(gun.Reload());
        G17.AddCageAmmo(-17);
        // No rounds: the trigger is taken (the gun waits as after a shot) but nothing flies.
        Assert.True(gun.Fire());
        Assert.Equal(0, G17.Ammo.CurCountAmmoInCage);
        EngineLoop.Step();
        Assert.Empty(Object.FindObjectsOfType<Projectile>());
    }

    [Fact]
    public void ThePlayersWeaponsAndAmmoAreKeptInThePlayerDataForTheNextScene()
    {
        TakeG17(20);
        G17.AddCageAmmo(-2);
        Assert.Equal(18, StaticData.PD.Weapons[(int)WeaponsKinds.G_17]);
        StaticData.SavePlayerData();

        StaticData.LoadPlayerData();
        SceneManager.LoadScene(GameScene.BuildIndex);
        EngineLoop.Step();
        var g17 = Player.Info.Inventory.Weapons.GetWeapon(WeaponsKinds.G_17);
        Assert.Equal(17, g17.Ammo.CurCountAmmoInCage);
        Assert.Equal(1, g17.Ammo.CountAmmo);
    }
}
