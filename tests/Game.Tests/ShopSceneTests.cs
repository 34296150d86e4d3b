using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class ShopSceneTests : GameTest
{
    [Fact]
    public void AtTheWeaponShopTheUserBuysWithMoneyAndGemsAndIsRefusedWhenShort()
    {
        LoadGameScene();
        StaticData.PD.Money = 1500;
        StaticData.PD.Gems = 25;
        var shop = Enter("WeaponShopDoor");
        var weapons = PlayerController.I.ControlWeapon;
        var buy = Find<UIPointerDownUpElements>(shop, "ItemWindowNew/BuyButton");

        // The handguns open first, the G-17 (1000) on show; then a cage of its ammo (100).
        Press(buy, 0);
        Assert.Equal(500, StaticData.PD.Money);
        Assert.True(PlayerController.I.PlayerTarget.Inventory.Weapons.Check(WeaponsKinds.G_17));
        int ammo = weapons.GetAmmoInfo(WeaponsKinds.G_17).FullAmmo;
        Press(buy, 1);
        Assert.Equal(400, StaticData.PD.Money);
        Assert.Equal(ammo + 17, weapons.GetAmmoInfo(WeaponsKinds.G_17).FullAmmo);

        // The M-2004 costs 20 gems; the minigun's 20000 is more than the player has.
        Press(Category(shop, 3));
        Press(buy, 0);
        Assert.Equal(5, StaticData.PD.Gems);
        Assert.Equal(400, StaticData.PD.Money);
        Assert.True(PlayerController.I.PlayerTarget.Inventory.Weapons.Check(WeaponsKinds.M_2004));
        Press(Category(shop, 4));
        Press(buy, 0);
        Assert.Equal(400, StaticData.PD.Money);
        Assert.False(PlayerController.I.PlayerTarget.Inventory.Weapons.Check(WeaponsKinds.M134));

        Press(Find<UIPointerDownUpElements>(shop, "ShopOther/CloseButton"), 0);
        Assert.False(shop.IsActive);
    }

    [Fact]
    public void ABuyHeldWhileTheShopIsClosedBuysNothing()
    {
        LoadGameScene();
        StaticData.PD.Money = 1500;
        var shop = Enter("WeaponShopDoor");
        var buy = Find<UIPointerDownUpElements>(shop, "ItemWindowNew/BuyButton");

        // One finger on BUY, a second taps CLOSE, then the first lifts.
        var data = new PointerEventData(EventSystem.current) { pointerId = 2, position = buy.transform.GetChild(0).position };
        ExecuteEvents.Execute(buy.gameObject, data, ExecuteEvents.pointerDownHandler);
        Press(Find<UIPointerDownUpElements>(shop, "ShopOther/CloseButton"), 0);
        ExecuteEvents.Execute(buy.gameObject, data, ExecuteEvents.pointerUpHandler);
        Assert.False(shop.IsActive);
        Assert.Equal(1500, StaticData.PD.Money);
        Assert.False(PlayerController.I.PlayerTarget.Inventory.Weapons.Check(WeaponsKinds.G_17));
    }

    [Fact]
    public void AGrenadeBoughtAtTheWeaponShopIsThrownAtATownsmanAndItsBlastHurtsHim()
    {
        LoadGameScene();
        StaticData.PD.Money = 3000;
        var shop = Enter("WeaponShopDoor");
        // The grenade (2500) in its catalogue category, the rocket launchers.
        Press(Category(shop, 5));
        Press(Find<UIPointerDownUpElements>(shop, "ItemWindowNew/BuyButton"), 0);
        Assert.Equal(500, StaticData.PD.Money);
        Press(Find<UIPointerDownUpElements>(shop, "ShopOther/CloseButton"), 0);
        EngineLoop.Run(5);

        // The HUD's arrow takes it in hand; held and let go, the attack button throws it.
        var weapons = PlayerController.I.ControlWeapon;
        Press(UIGamePanel.I.transform.Find("Char/ChooseWeapon/ButtonsChooseWeapon/Button1").gameObject);
        EngineLoop.Run(20);
        Assert.Equal(WeaponsKinds.Grenade, weapons.CurrentTypeWeapon);
        // A townsman stands 12 m ahead; thrown at him, it lands and comes to rest by him, and its
        // blast, when its 4 s are over, hurts him.
        var townsman = ATownsmanOnFoot();
        var ahead = Player.Info.transform.position + 12f * Player.Info.transform.forward;
        var attack = UIGamePanel.I.transform.Find("Char/AttackButton/Areas/Button0").position;
        Touch(attack.x, attack.y, TouchPhase.Began);
        Grenade grenade = null;
        for (int frame = 0; frame < 50 + 150 && (grenade == null || grenade.gameObject.activeSelf); frame++)
        {
            if (frame == 50) Input.SetTouches();
            townsman.transform.position = ahead;
            EngineLoop.Step();
            grenade = grenade ?? Object.FindObjectOfType<Grenade>();
        }
        Assert.False(grenade.gameObject.activeSelf);
        Assert.InRange(Vector3.Distance(grenade.transform.position, ahead), 0f, 3f);
        Assert.True(townsman.CurrentHealth < 100f);
    }

    [Fact]
    public void AtTheClothesAndCarShopsTheUserBuysACostumeAndACarAndIsSentForGems()
    {
        LoadGameScene();
        StaticData.PD.Money = 7000;
        StaticData.PD.Gems = 5;
        var shop = Enter("ClothesShopDoor");
        var buy = Find<UIPointerDownUpElements>(shop, "ItemWindowNew/BuyButton");

        // The costumes open first: Country Boy for 1500 money, Mister Classic for 10 gems.
        Press(buy, 0);
        Assert.Equal(5500, StaticData.PD.Money);
        Assert.True(PlayerController.I.ControlCloth.GetClothDressStatus(ClothKinds.CountryBoy));
        Press(Item(shop, 2));
        Press(buy, 0);
        Assert.Equal(5, StaticData.PD.Gems);
        Assert.False(PlayerController.I.ControlCloth.GetClothStatus(ClothKinds.MisterClassic));
        Assert.True(UIPausePanel.I.GemsPanel.IsActive);
        UIPausePanel.I.GemsPanel.Active(false);
        Press(Find<UIPointerDownUpElements>(shop, "ShopOther/CloseButton"), 0);

        // The Alfa Town (5000) stands at the shop with the player in it.
        shop = Enter("CarShopDoor");
        Press(buy, 0);
        Assert.Equal(500, StaticData.PD.Money);
        Assert.False(shop.IsActive);
        var car = PlayerController.I.VehicleControl.GetVehicle();
        Assert.Equal((int)CarsKinds.AlfaTown, car.ID.ID);
    }

    [Fact]
    public void InTheHouseTheUserPutsOnAnOwnedCostumeAndAWeaponSkinBoughtThisGame()
    {
        StaticData.PD.Clothes[(int)ClothKinds.CountryBoy] = 1;
        LoadGameScene();
        StaticData.PD.Money = 4000;

        // Before any shop: the house's clothes hold the costume the player has.
        var house = Enter("HouseDoor");
        var use = Find<UIPointerDownUpElements>(house, "ButtonsHouse/Use");
        Press(Find<UIPointerDownUpElements>(house, "HouseHead/Buttons"), (int)House.HouseElementType.Clothes);
        Assert.False(PlayerController.I.ControlCloth.GetClothDressStatus(ClothKinds.CountryBoy));
        Press(use, 0);
        Assert.True(PlayerController.I.ControlCloth.GetClothDressStatus(ClothKinds.CountryBoy));
        Press(Find<UIPointerDownUpElements>(house, "ShopOther/CloseButton"), 0);

        // The G-17 (1000), then its skin 1 for 2000, sold once.
        var shop = Enter("WeaponShopDoor");
        var buy = Find<UIPointerDownUpElements>(shop, "ItemWindowNew/BuyButton");
        Press(buy, 0);
        Press(Item(shop, 1));
        Press(buy, 0);
        Press(buy, 0);
        Assert.Equal(1000, StaticData.PD.Money);
        Press(Find<UIPointerDownUpElements>(shop, "ShopOther/CloseButton"), 0);
        var weapons = PlayerController.I.ControlWeapon;
        Assert.Equal(0, weapons.GetCurrentChooseWeaponInFamily(WeaponsKinds.G_17).SkinID);

        // Back home the weapons list the G-17 in use and its new skin next.
        house = Enter("HouseDoor");
        Press(Find<UIPointerDownUpElements>(house, "HouseHead/Buttons"), (int)House.HouseElementType.Weapons);
        Press(Find<UIPointerDownUpElements>(house, "Items/PrevNext"), 1);
        Press(use, 0);
        Assert.Equal(1, weapons.GetCurrentChooseWeaponInFamily(WeaponsKinds.G_17).SkinID);
    }

    [Fact]
    public void ACarDrivenIntoTheGarageIsTakenOutFromTheHouse()
    {
        LoadGameScene();
        StaticData.PD.Money = 5000;
        Press(Find<UIPointerDownUpElements>(Enter("CarShopDoor"), "ItemWindowNew/BuyButton"), 0);
        var car = PlayerController.I.VehicleControl.GetVehicle();

        // Backing out of the shop's lot, clear of the doors, then round and into the garage.
        CarButton(1, 1, true);
        EngineLoop.Run(15);
        CarButton(1, 1, false);
        EngineLoop.Run(30);
        var inner = GameObject.Find("InnerGarageTZ").transform.position;
        DriveTo(inner);
        Assert.True(car == null);
        Assert.Null(PlayerController.I.VehicleControl.GetVehicle());

        var house = Enter("HouseDoor");
        Press(Find<UIPointerDownUpElements>(house, "HouseHead/Buttons"), (int)House.HouseElementType.Vehicles);
        Press(Find<UIPointerDownUpElements>(house, "ButtonsHouse/Use"), 0);
        Assert.False(house.IsActive);
        car = PlayerController.I.VehicleControl.GetVehicle();
        Assert.Equal((int)CarsKinds.AlfaTown, car.ID.ID);
        Assert.Equal(inner, car.transform.position);
    }

    [Fact]
    public void KitsBoughtAtTheAidShopAreUsedFromTheHud()
    {
        LoadGameScene();
        StaticData.PD.Money = 1000;
        Walk("AidShopDoor");
        var shop = Object.FindObjectOfType<PrilaVan.UIAidShop>();
        Assert.True(shop.IsActive);
        var rows = shop.transform.Find("LayoutGroup");

        // A first-aid kit for 300 and an armour kit for 500; a second armour kit is more than is left.
        Press(Find<UIPointerDownUpElements>(rows.GetChild(0), "Button"), 0);
        Press(Find<UIPointerDownUpElements>(rows.GetChild(1), "Button"), 0);
        Press(Find<UIPointerDownUpElements>(rows.GetChild(1), "Button"), 0);
        Assert.Equal(200, StaticData.PD.Money);
        Press(Find<UIPointerDownUpElements>(shop, "CloseButton"), 0);
        Assert.False(shop.IsActive);

        var life = PlayerController.I.ControlHealth.lifeControl;
        life.SetHealth(10f);
        life.SetArmor(0f);
        var kits = Object.FindObjectOfType<UIPanelPackage>().Buttons;
        Press(kits, 0);
        Press(kits, 1);
        Assert.True(life.HealthPoints.IsMax);
        Assert.True(life.ArmorPoints.IsMax);
        Assert.Equal(0, PackagesControl.I.PackageHealth);
        Assert.Equal(0, PackagesControl.I.PackageArmor);
    }

    // Walks by the stick out to the street before the doors (z = -6), along it and into the door,
    // and answers yes to going in.
    private static void Walk(string door)
    {
        var player = PlayerController.I.PlayerTarget.TF;
        var target = GameObject.Find(door).transform.position;
        WalkTo(new Vector3(player.position.x, 0f, -6f));
        WalkTo(new Vector3(target.x, 0f, -6f));
        WalkTo(target);
        Press(Find<UIPointerDownUpElements>(GameObject.Find("DialogMessage").GetComponent<UserMessages.UIUserDialogMessage>(), "Buttons"), 1);
    }

    // Walks into the door and answers yes; the window that opens.
    private static UIShopAndHouse Enter(string door)
    {
        Walk(door);
        var window = UIPausePanel.I.ShopAndHouse;
        Assert.True(window.IsActive);
        return window;
    }

    private static GameObject Item(UIShopAndHouse shop, int index)
    {
        return shop.transform.Find("WeaponsList/Scroll/Content").GetChild(index).gameObject;
    }

    private static GameObject Category(UIShopAndHouse shop, int index)
    {
        return shop.transform.Find("WeaponTypeList/Scroll/Content").GetChild(index).gameObject;
    }

    private static T Find<T>(Component root, string path) where T : Component
    {
        return root.transform.Find(path).GetComponent<T>();
    }

    // A tap on one button of a group, at its place.
    private static void Press(UIPointerDownUpElements buttons, int id)
    {
        var data = new PointerEventData(EventSystem.current) { position = buttons.transform.GetChild(id).position };
        ExecuteEvents.Execute(buttons.gameObject, data, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.Execute(buttons.gameObject, data, ExecuteEvents.pointerUpHandler);
    }
}
