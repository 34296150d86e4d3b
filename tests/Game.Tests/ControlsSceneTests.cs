using UnityEngine;
using Xunit;

// The player's controls and weapons in the game scene that host/ builds, worked from its HUD.
public class ControlsSceneTests : GameTest
{
    static GameObject Hud(string path) => UIGamePanel.I.transform.Find(path).gameObject;

    static PlayerWeaponControl Weapons => PlayerController.I.ControlWeapon;

    // A finger on the right attack area (inside the look pad), held until Release.
    static void HoldAttack()
    {
        var area = Hud("Char/AttackButton/Areas/Button0").transform.position;
        Touch(area.x, area.y, TouchPhase.Began);
    }

    static void Release() => Input.SetTouches();

    [Fact]
    public void TheLookPadTurnsTheCameraWithTheLookSensitivities()
    {
        LoadGameScene();
        Touch(900, 400, TouchPhase.Began);
        EngineLoop.Step();
        Assert.Equal(1f, TouchPad.I.SensitivityX);
        Touch(1156, 400, TouchPhase.Moved);
        EngineLoop.Run(5);
        Assert.InRange(FreeLookCam.I.transform.eulerAngles.y, 0.01f, 9f);
        Assert.Equal(Vector2.zero, MobileJoystick.I.MotionPoint);

        // A look touch that starts on the attack area aims slower, and the stick's area is not the pad's.
        Release();
        EngineLoop.Step();
        HoldAttack();
        EngineLoop.Step();
        Assert.Equal(0.5f, TouchPad.I.SensitivityX);
        Release();
        EngineLoop.Step();
        Touch(200, 200, TouchPhase.Began);
        EngineLoop.Step();
        Assert.False(TouchPad.I.Dragging);
    }

    [Fact]
    public void TheCrouchButtonCrouchesAndStandsThePlayer()
    {
        LoadGameScene();
        Press(Hud("ButtonsCharControl/Button1"));
        EngineLoop.Step();
        Assert.True(Player.Info.MoveControl.IsCrouch);
        Press(Hud("ButtonsCharControl/Button1"));
        EngineLoop.Step();
        Assert.False(Player.Info.MoveControl.IsCrouch);
    }

    [Fact]
    public void WeaponsSwitchFromTheHudAndFromThePauseMenu()
    {
        LoadGameScene();
        Weapons.AddWeaponAmmo(WeaponsKinds.G_17, 17, true);
        Weapons.AddWeaponAmmo(WeaponsKinds.M134, 200, true);
        Assert.Equal(WeaponsKinds.Fists, Weapons.CurrentTypeWeapon);
        // The arrows step through the families in their order: fists, ..., handguns, minigun.
        Press(Hud("Char/ChooseWeapon/ButtonsChooseWeapon/Button1"));
        Assert.Equal(WeaponsKinds.G_17, Weapons.CurrentTypeWeapon);
        Press(Hud("Char/ChooseWeapon/ButtonsChooseWeapon/Button0"));
        Assert.Equal(WeaponsKinds.Fists, Weapons.CurrentTypeWeapon);

        // The middle opens the pause menu's weapon panel; a family's button takes its weapon.
        Press(Hud("Char/ChooseWeapon/ButtonsChooseWeapon/Button2"));
        var panel = UIPausePanel.I.GetComponentInChildren<UIPanelChooseWeaponInPause>();
        Assert.Equal(0f, Time.timeScale);
        Press(panel.transform.Find("WeaponMinigun/Button").gameObject);
        Press(panel.transform.Find("Close").gameObject);
        Assert.False(panel.gameObject.activeInHierarchy);
        Assert.Equal(1f, Time.timeScale);
        Assert.Equal(WeaponsKinds.M134, Weapons.CurrentTypeWeapon);
    }

    [Fact]
    public void ShotsTakeAmmoAndTearAZombieLimbByLimbUntilItDies()
    {
        LoadGameScene();
        var gun = Take(WeaponsKinds.G_17, 34);
        // The street spawner's first zombie (it spawns once the player has been in the street), 20 m
        // ahead in the aim: it walks up into the shots, which climb from its legs to its head.
        Player.Info.TF.position = new Vector3(31f, 0f, 45f);
        EngineLoop.Step();
        Player.Info.TF.position = Vector3.zero;
        LifeControl zombie = null;
        while (zombie == null) { EngineLoop.Step(); zombie = Object.FindObjectOfType<McLifeInfo>()?.GetComponent<LifeControl>(); }
        zombie.transform.position = new Vector3(0f, 0f, 20f);
        var limbs = zombie.GetComponentsInChildren<CharacterLimb>();

        HoldAttack();
        for (int i = 0; i < 200 && zombie.Lived; i++) EngineLoop.Step();
        Release();

        Assert.False(zombie.Lived);
        Assert.InRange(gun.Ammo.CurCountAmmoInCage, 1, 16);
        Assert.Contains(limbs, limb => !limb.gameObject.activeSelf);
    }

    [Fact]
    public void AZombieWalkingUpFromTheSideIsShotAtItsBite()
    {
        LoadGameScene();
        var gun = Take(WeaponsKinds.G_17, 51);
        // A zombie 15 m off to the front right walks up to the player standing still; once it bites,
        // the user turns and tilts the view onto its chest and fires (GameTest.Aim).
        GameObject zombie = null;
        EngineLoop.Build(() => zombie = Object.Instantiate(GameScene.Monster("Zombie", McLife.Zombie), new Vector3(10.6f, 0f, 10.6f), Quaternion.Euler(0f, 225f, 0f)));
        var mover = zombie.GetComponent<McLifeMover>();
        var life = zombie.GetComponent<LifeControl>();
        for (int frame = 0; frame < 300 && mover.State != McLifeMove.Attack; frame++) EngineLoop.Step();
        Assert.Equal(McLifeMove.Attack, mover.State);

        var aim = new Aim();
        for (int frame = 0; frame < 120 && life.Lived; frame++)
        {
            aim.Step(zombie.transform.Find("Hips/Spine/Chest"));
            EngineLoop.Step();
        }
        aim.Stop();
        // Most shots hit it (a chest hit takes 5).
        int fired = 51 - gun.Ammo.FullAmmo;
        Assert.InRange(fired, 5, 17);
        Assert.True(100f - life.CurrentHealth >= 4f * fired, fired + " shots, health " + life.CurrentHealth);
        Assert.True(Player.Info.LifeControl.Lived);
    }

    [Fact]
    public void ShotsHurtAnEnt()
    {
        LoadGameScene();
        Take(WeaponsKinds.G_17, 34);
        // An Ent as the Ents missions spawn it, 10 m ahead in the aim, facing the player.
        GameObject ent = null;
        EngineLoop.Build(() => ent = Object.Instantiate(GameScene.EntBoss("Ent_Usual"), new Vector3(0f, 0f, 10f), Quaternion.Euler(0f, 180f, 0f)));
        HoldAttack();
        EngineLoop.Run(30 * 2);
        Release();
        Assert.True(ent.GetComponent<LifeControl>().CurrentHealth < 100f);
        // Each hit pushes it along the shot, and it comes to rest within a few metres.
        EngineLoop.Run(30);
        Assert.InRange(ent.transform.position.z, 10f, 14f);
        Assert.True(ent.GetComponent<Rigidbody>().velocity.magnitude < 0.1f);
    }

    [Fact]
    public void TheReloadButtonFillsTheCageFromTheStock()
    {
        LoadGameScene();
        var gun = Take(WeaponsKinds.G_17, 20);
        HoldAttack();
        EngineLoop.Run(15);
        Release();
        EngineLoop.Run(15);
        Assert.Equal(16, gun.Ammo.CurCountAmmoInCage);

        Press(Hud("ButtonsCharControl/Button3"));
        EngineLoop.Run(60);
        Assert.Equal(17, gun.Ammo.CurCountAmmoInCage);
        Assert.Equal(2, gun.Ammo.CountAmmo);
    }

    [Fact]
    public void TheMinigunFiresOnlyOnceItHasSpunUp()
    {
        LoadGameScene();
        var minigun = Take(WeaponsKinds.M134, 400);
        HoldAttack();
        EngineLoop.Run(30);
        Assert.Equal(200, minigun.Ammo.CurCountAmmoInCage);
        EngineLoop.Run(30);
        Release();
        Assert.InRange(minigun.Ammo.CurCountAmmoInCage, 150, 199);
    }

    [Fact]
    public void TheMinigunStopsWhenLetGoAndReloadsItsEmptyCageFromTheStock()
    {
        LoadGameScene();
        var minigun = Take(WeaponsKinds.M134, 400);
        // A second's spin-up, then its 200 rounds.
        HoldAttack();
        EngineLoop.Run(30 * 10);
        Assert.Equal(0, minigun.Ammo.CurCountAmmoInCage);
        // Let go, it reloads on its own: 3 s.
        Release();
        EngineLoop.Run(30 * 4);
        Assert.Equal(200, minigun.Ammo.CurCountAmmoInCage);
        Assert.Equal(0, minigun.Ammo.CountAmmo);
        EngineLoop.Run(30);
        Assert.Equal(200, minigun.Ammo.CurCountAmmoInCage);
    }

    [Fact]
    public void AGrenadeFliesAheadAndExplodes()
    {
        LoadGameScene();
        var grenade = Take(WeaponsKinds.Grenade, 2);
        HoldAttack();
        EngineLoop.Run(50);
        Release();
        Assert.Equal(0, grenade.Ammo.CurCountAmmoInCage);
        var thrown = Object.FindObjectOfType<Grenade>();
        EngineLoop.Run(30);
        Assert.InRange(thrown.transform.position.z, 5f, 15f);
        // It explodes when its 4 s are over.
        EngineLoop.Run(120);
        Assert.False(thrown.gameObject.activeSelf);
        Assert.NotNull(GameObject.Find("Explosion" + (int)McEffectCtrl.ExplosionType.Grenade + "(Clone)"));
    }

    [Fact]
    public void TheFistsPunchWhatIsAtTheRightHand()
    {
        LoadGameScene();
        var hand = Player.Info.transform.Find("Hips/Spine/Chest/RightHand").position;
        var townsman = ATownsmanOnFoot();
        // The townsman stands at the fist until the punch's hit, 0.4 s in.
        HoldAttack();
        for (int frame = 1; frame <= 16; frame++)
        {
            townsman.transform.position = new Vector3(hand.x + 0.4f, 0f, hand.z);
            EngineLoop.Step();
        }
        Release();
        Assert.Equal(95f, townsman.CurrentHealth);
        // The fist hurts no one else: not the player himself.
        Assert.Equal(100f, Player.Info.LifeControl.CurrentHealth);
    }

    [Fact]
    public void TheAimButtonLooksThroughTheScopeAndBack()
    {
        LoadGameScene();
        var scope = Object.FindObjectOfType<SniperRifleControl>();
        // Off at the start: a drag mid-screen turns nothing.
        Touch(300, 600, TouchPhase.Began);
        EngineLoop.Step();
        Touch(500, 600, TouchPhase.Moved);
        EngineLoop.Run(3);
        Assert.Equal(0f, Player.Info.TF.eulerAngles.y);
        Assert.False(UIGamePanel.I.UISniperRiflePanel.gameObject.activeSelf);
        Release();

        // The first tap readies the scope, the second looks through it, the third back.
        Press(Hud("ButtonsCharControl/Button0"));
        Press(Hud("ButtonsCharControl/Button0"));
        Assert.True(scope.FirstCamera.enabled);
        Assert.False(scope.MainCamera.enabled);
        Assert.True(UIGamePanel.I.UISniperRiflePanel.gameObject.activeSelf);
        Press(Hud("ButtonsCharControl/Button0"));
        Assert.False(scope.FirstCamera.enabled);
        Assert.True(scope.MainCamera.enabled);
        Assert.False(UIGamePanel.I.UISniperRiflePanel.gameObject.activeSelf);
    }

    [Fact]
    public void TheTargetInfoShowsTheLivingTargetTheAimIsOn()
    {
        LoadGameScene();
        var bar = UIGamePanel.I.UITargetInfo.InfoBar.gameObject;
        EngineLoop.Run(20);
        Assert.False(bar.activeInHierarchy);
        // A townsman stands in the aim (checked twice a second).
        var townsman = ATownsmanOnFoot().transform;
        for (int frame = 0; frame < 20; frame++)
        {
            townsman.position = new Vector3(0f, 0f, 8f);
            EngineLoop.Step();
        }
        Assert.True(bar.activeInHierarchy);
    }
}
