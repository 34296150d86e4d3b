// The start: the weapon, clothes and car shops, the house with its garage and the aid shop, each
// opened by its door zone; the shop-and-house window and the aid shop window in the pause menu, the
// camera rig that shows an item's model, and the model prefabs the windows show.
using System.Collections.Generic;
using ExecutionQueues;
using PrilaVan;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScene
{
    // The doors in a row south of the start, 6 m apart, the street before them at z = -6; the car
    // shop's new cars (far enough that a car's player sensor, reaching 4.75 m ahead, is clear of
    // the door) and the garage behind them.
    private static readonly Vector3 WeaponShopDoor = new Vector3(-12f, 0f, -10f);
    private static readonly Vector3 ClothesShopDoor = new Vector3(-6f, 0f, -10f);
    private static readonly Vector3 CarShopDoor = new Vector3(0f, 0f, -10f);
    private static readonly Vector3 AidShopDoor = new Vector3(6f, 0f, -10f);
    private static readonly Vector3 HouseDoor = new Vector3(12f, 0f, -10f);
    private static readonly Vector3 NewCarPlace = new Vector3(0f, 0f, -18f);
    private static readonly Vector3 Garage = new Vector3(12f, 0f, -25f);

    private static void BuildShops(UIPausePanel pause)
    {
        var shops = new GameObject("Shops");
        var sprites = Object.FindObjectOfType<SpriteData>();
        sprites.Shops = new Sprite[System.Enum.GetValues(typeof(ShopType)).Length];
        for (int i = 0; i < sprites.Shops.Length; i++) sprites.Shops[i] = new Sprite();
        sprites.House = new Sprite();
        sprites.Health = new Sprite();

        pause.ShopAndHouse = ShopWindow(pause.gameObject);
        ModelViewer();

        var weapons = Child(shops, "WeaponShop").AddComponent<ControllerShopWeapons>();
        Set(weapons, "categories", new List<ShopWeaponCategory>
        {
            WeaponCategory(WeaponsSubTypes.Handguns, Weapon(WeaponsKinds.G_17, 0, 1000), Weapon(WeaponsKinds.G_17, 1, 2000)),
            WeaponCategory(WeaponsSubTypes.Shotgun, Weapon(WeaponsKinds.ShotShower, 0, 3000)),
            WeaponCategory(WeaponsSubTypes.SUBMACHINE, Weapon(WeaponsKinds.Stack_1798, 0, 4000)),
            WeaponCategory(WeaponsSubTypes.AssaultRifles, new ShopWeapon { Kind = WeaponsKinds.M_2004, PriceGems = 20, AmmoPriceMoney = 200,
                AddCountAmmo = 30, CurrentCurrency = CurrencyType.GEMS, Available = 1, Visible = 1 }),
            WeaponCategory(WeaponsSubTypes.Minigun, Weapon(WeaponsKinds.M134, 0, 20000)),
            WeaponCategory(WeaponsSubTypes.RocketLaunchers, Weapon(WeaponsKinds.Grenade, 0, 2500)),
        });
        Door(shops, "WeaponShopDoor", ObjectType.WEAPON_SHOP, WeaponShopDoor, "W_GRANDPA");

        var clothes = Child(shops, "ClothesShop").AddComponent<ControllerShopClothes>();
        Set(clothes, "categories", new List<ShopClothCategory>
        {
            new ShopClothCategory { Category = ClothesSubTypes.Costumes, Available = 1, Visible = 1, Models = new List<ShopCloth>
            {
                Cloth(ClothKinds.CountryBoy, 1500, 0), Cloth(ClothKinds.DangerBoy, 2500, 0), Cloth(ClothKinds.MisterClassic, 0, 10),
            } },
            new ShopClothCategory { Category = ClothesSubTypes.Masks, Available = 1, Visible = 1, Models = new List<ShopCloth>
            {
                Cloth(ClothKinds.Bear, 500, 0), Cloth(ClothKinds.Cat, 500, 0),
            } },
        });
        Door(shops, "ClothesShopDoor", ObjectType.CLOTHES_SHOP, ClothesShopDoor);

        var cars = Child(shops, "CarShop").AddComponent<ControllerShopVehicles>();
        Set(cars, "categories", new List<ShopVehicleCategory>
        {
            new ShopVehicleCategory { Category = (int)CategoryVehicle.CAR, Available = 1, Visible = 1, Models = new List<ShopVehicle>
            {
                Vehicle(CarsKinds.AlfaTown, 5000, 0), Vehicle(CarsKinds.BigJim, 8000, 0), Vehicle(CarsKinds.Dominator, 0, 50),
            } },
        });
        // Zone 1 is where a bought car stands (ShopVehicle.Buy); what is in its box is cleared.
        cars.InteractiveCarsStore = Child(cars.gameObject, "InteractiveCarsStore").AddComponent<InteractiveVehicleStore>();
        cars.InteractiveCarsStore.InteractiveZones = new[]
        {
            new InteractiveCreateZone { ID = 1, PositionTriggerZone = CarShopDoor, Position = NewCarPlace, Center = NewCarPlace, HalfSize = new Vector3(2f, 1.5f, 3f) },
        };
        Door(shops, "CarShopDoor", ObjectType.CARS_SHOP, CarShopDoor);

        BuildHouse(shops);
        BuildAidShop(shops, pause.gameObject);
    }

    // The house, its door, and the garage beside it: a car driven through the gate into the inner
    // zone is stored; the player is put back at the gate.
    private static void BuildHouse(GameObject shops)
    {
        Child(shops, "House").AddComponent<House.ControllerHouse>();
        Door(shops, "HouseDoor", ObjectType.HOUSE, HouseDoor);

        var garage = Child(shops, "Garage");
        garage.transform.position = Garage;
        var controller = garage.AddComponent<GarageController>();
        controller.GarageTZ = Zone(garage, "GarageTZ", new Vector3(0f, 0f, 8f), new Vector3(6f, 3f, 2f));
        controller.InnerGarageTZ = Zone(garage, "InnerGarageTZ", Vector3.zero, new Vector3(4f, 3f, 6f));
        controller.GaragePosition = controller.InnerGarageTZ.transform;
        controller.PlayerPosition = Child(garage, "PlayerPosition").transform;
        controller.PlayerPosition.localPosition = new Vector3(0f, 0f, 12f);
    }

    // The aid shop: first-aid and armour kits for money, in its own window of the pause menu.
    private static void BuildAidShop(GameObject shops, GameObject menu)
    {
        var ui = UiChild<UIAidShop>(menu, "AidShop");
        var layout = UiChild(ui.gameObject, "LayoutGroup").transform;
        var template = UiChild<AidShopElementContainer>(ui.gameObject, "Element");
        template.Button = Buttons(template.gameObject, "Button", 1);
        Set(ui, "m_Template", Wire(template).gameObject);
        Set(ui, "m_LayoutGroup", layout);
        Set(ui, "m_CloseButton", Buttons(ui.gameObject, "CloseButton", 1));
        var tutor = UiChild<UIAidShopTutor>(ui.gameObject, "Tutor");
        Set(tutor, "m_LayoutGroup", UiChild(tutor.gameObject, "LayoutGroup").transform);
        Set(tutor, "m_Template", template.gameObject);
        Set(ui, "m_Tutor", tutor);

        var aid = Child(shops, "AidShop").AddComponent<AidShopController>();
        Set(aid, "m_UI", ui);
        Set(aid, "m_Elements", new[]
        {
            new AidElementInfoInspector { Name = "AID1", Cost = 300, Active = true, Icon = new Sprite(),
                EnHeader = "First aid kit", RuHeader = "Аптечка", EnDescription = "Restores health", RuDescription = "Восстанавливает здоровье" },
            new AidElementInfoInspector { Name = "ARMOR1", Cost = 500, Active = true, Icon = new Sprite(),
                EnHeader = "Armour kit", RuHeader = "Броня", EnDescription = "Restores armour", RuDescription = "Восстанавливает броню" },
        });
        Door(shops, "AidShopDoor", ObjectType.AID_SHOP, AidShopDoor, "A_GRANDPA");
    }

    // A door: the player walking in is asked whether to enter, and the building opens on yes. The
    // grandpa's shops are registered under the names the tutorial finds them by; the part after
    // '_' is the zone id their purchases report.
    private static void Door(GameObject parent, string name, ObjectType type, Vector3 position, string register = null)
    {
        var zone = Zone(parent, name, position, new Vector3(3f, 3f, 3f));
        var open = zone.gameObject.AddComponent<OpenShopExecutable>();
        Set(open, "m_ShopType", type);
        Set(open, "m_WithMessage", true);
        Set(zone.gameObject.AddComponent<TriggerZoneExecutor>(), "m_ExecutionQueue", new[] { new ExecutionQueueElement { Name = "Open", Task = open } });
        if (register == null) return;
        var registration = zone.gameObject.AddComponent<SpecialObjectRegister>();
        Set(registration, "m_RegisterName", register);
        Set(registration, "m_ExternalRegistration", open);
    }

    private static TriggerZone Zone(GameObject parent, string name, Vector3 localPosition, Vector3 size)
    {
        var zone = Child(parent, name);
        zone.transform.localPosition = localPosition;
        var box = zone.AddComponent<BoxCollider>();
        box.isTrigger = true;
        box.size = size;
        return zone.AddComponent<TriggerZone>();
    }

    private static ShopWeaponCategory WeaponCategory(WeaponsSubTypes type, params ShopWeapon[] models)
    {
        return new ShopWeaponCategory { Category = type, Available = 1, Visible = 1, Models = new List<ShopWeapon>(models) };
    }

    // A weapon (skin 0) or one of its skins, for money; its ammo sold by the cage.
    private static ShopWeapon Weapon(WeaponsKinds kind, int skin, int price)
    {
        int cage = StaticDataObjects.Weapons.GetInfo((int)kind).Info.MaxCountAmmoInCage;
        return new ShopWeapon { Kind = kind, ADD_ID = skin, PriceMoney = price, AmmoPriceMoney = price / 10, AddCountAmmo = cage,
            CurrentCurrency = CurrencyType.MONEY, Available = 1, Visible = 1 };
    }

    // Priced in money, or in gems where money is 0.
    private static ShopCloth Cloth(ClothKinds kind, int money, int gems)
    {
        return new ShopCloth { Kind = kind, PriceMoney = money, PriceGems = gems, Available = 1, Visible = 1,
            CurrentCurrency = money > 0 ? CurrencyType.MONEY : CurrencyType.GEMS };
    }

    private static ShopVehicle Vehicle(CarsKinds kind, int money, int gems)
    {
        return new ShopVehicle { Category = (int)CategoryVehicle.CAR, Type = (int)kind, PriceMoney = money, PriceGems = gems, Available = 1,
            Visible = 1, CurrentCurrency = money > 0 ? CurrencyType.MONEY : CurrencyType.GEMS };
    }

    // The window of the shops and the house: the shop's category and item lists, the item with its
    // buy buttons, and the house's section tabs, categories, item and use button.
    private static UIShopAndHouse ShopWindow(GameObject menu)
    {
        var window = UiChild<UIShopAndHouse>(menu, "ShopAndHouse");
        var go = window.gameObject;

        GameObject part;
        // The category list and the item list: cells copied from a template into a scroll view.
        foreach (var field in new[] { "WeaponTypeList", "WeaponsList" })
        {
            var list = Part(window, field, out part);
            Set(list, "Template", ListCell(part, "Template"));
            Set(list, "Content", UiChild(UiChild<ScrollRect>(part, "Scroll").gameObject, "Content").transform);
        }

        var item = Part(window, "ItemWindowNew", out part);
        Set(item, "BuyButton", Buttons(part, "BuyButton", 2));
        Set(item, "BuyButtonSprites", new[] { new Sprite(), new Sprite() });
        Set(item, "PriceText", Wire(UiChild<Resizer>(part, "PriceText")));
        Set(item, "AmmoPrice", Wire(UiChild<Resizer>(part, "AmmoPrice")));
        Set(SerializedFields.Get(item, "ViewModl"), "Img", UiChild<RawImage>(part, "Model"));
        Set(SerializedFields.Get(item, "PropItems"), "m_StatsContainerTemplate", Wire(UiChild<StatsContainer>(part, "Stats")).gameObject);
        Wire(item, part);
        Set(Part(window, "ShopOther", out part), "CloseButton", Buttons(part, "CloseButton", 1));
        Wire(Part(window, "ShopHead", out part), part);

        var sections = System.Enum.GetValues(typeof(House.HouseElementType)).Length;
        part = UiChild(go, "HouseHead");
        window.HouseHead.Buttons = Buttons(part, "Buttons", sections);
        window.HouseHead.Names = new Text[sections];
        for (int i = 0; i < sections; i++) window.HouseHead.Names[i] = UiChild<Text>(part, "Name" + i);
        Wire(window.HouseHead, part);
        part = UiChild(go, "ButtonsHouse");
        window.ButtonsHouse.ButtonTrigger = Buttons(part, "Use", 1);
        Wire(window.ButtonsHouse, part);

        part = UiChild(go, "Items");
        window.Items.PrevNextButtons = Buttons(part, "PrevNext", 2);
        window.Items.Property.stats = new UIShopAndHouse.WindowItems.PropertyItems.PropertyStats[3];
        for (int i = 0; i < window.Items.Property.stats.Length; i++)
        {
            var stat = UiChild(part, "Stat" + i);
            window.Items.Property.stats[i] = new UIShopAndHouse.WindowItems.PropertyItems.PropertyStats { Name = UiChild<Text>(stat, "Name"), Slider = UiChild<Slider>(stat, "Slider") };
        }
        Wire(window.Items.InfoItems, UiChild(part, "Info"));
        Wire(window.Items, part);

        // Up to four categories a section (weapons by family, clothes by slot, vehicles by kind).
        part = UiChild(go, "Categories");
        window.Categories.CategoryButtons = Buttons(part, "Buttons", 4);
        window.Categories.Categories = new UIShopContainer[4];
        for (int i = 0; i < 4; i++) window.Categories.Categories[i] = Wire(UiChild<UIShopContainer>(part, "Category" + i));
        window.ModelView.Img = UiChild<RawImage>(go, "ModelView");
        return window;
    }

    // A [Serializable] part of the window and the object its widgets sit under.
    private static object Part(UIShopAndHouse window, string field, out GameObject part)
    {
        part = UiChild(window.gameObject, field);
        return SerializedFields.Get(window, field);
    }

    // A list cell: its clickable image and its parts (icon, frame, new mark, lock, owned mark, name).
    private static GameObject ListCell(GameObject parent, string name)
    {
        var cell = Wire(UiChild<UIComponentsContainer>(parent, name));
        cell.gameObject.AddComponent<Image>();
        cell.gameObject.AddComponent<ScrollAndClick>();
        return cell.gameObject;
    }

    // The camera that draws the shown item's model into the window, away from the city.
    private static void ModelViewer()
    {
        var viewer = new GameObject("CameraViewModel");
        viewer.transform.position = new Vector3(0f, -500f, 0f);
        var camera = Child(Child(Child(viewer, "Root"), "Pivot"), "Camera").AddComponent<Camera>();
        camera.orthographic = true;
        camera.enabled = false;
        Child(viewer, "PlaceModel").AddComponent<RotateObjectOnPlace>();
        viewer.AddComponent<CameraViewModel>();
    }

    // What the windows show and the player wears: Weapons/Models/<kind>, Clothes/Models and
    // Clothes/Game/{Head,Body}/<id> (a costume as ModelDataPrefab), Vehicles/Cars/Models/M_<id>.
    private static void RegisterShopModels()
    {
        foreach (WeaponsKinds kind in System.Enum.GetValues(typeof(WeaponsKinds)))
            Resources.Register("Weapons/Models/" + (int)kind, Model(kind.ToString()));
        foreach (ClothKinds kind in System.Enum.GetValues(typeof(ClothKinds)))
        {
            string slot = StaticDataObjects.Clothes.GetInfo((int)kind).SlotType == ClothesSlotType.HEAD ? "Head/" : "Body/";
            Resources.Register("Clothes/Models/" + slot + (int)kind, Model(kind.ToString()));
            var game = Model(kind.ToString());
            if (slot == "Body/") Set(game.AddComponent<ModelDataPrefab>(), "Material", new Material());
            Resources.Register("Clothes/Game/" + slot + (int)kind, game);
        }
        foreach (CarsKinds kind in System.Enum.GetValues(typeof(CarsKinds)))
            Resources.Register("Vehicles/Cars/Models/M_" + (int)kind, Model(kind.ToString()));
    }

    private static GameObject Model(string name)
    {
        var model = new GameObject(name);
        var mesh = Child(model, "Mesh");
        mesh.AddComponent<MeshFilter>();
        mesh.AddComponent<MeshRenderer>();
        return model;
    }
}
