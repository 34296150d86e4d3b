using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class ShopTests : GameTest
{
    private PlayerController m_Player;
    private UIShopAndHouse m_Shop;
    private UIPointerDownUpElements m_BuyButton;

    [Fact]
    public void BuyButtonBuysTheWeaponWithThePlayersMoney()
    {
        BuildShop(Weapon(WeaponsKinds.G_17, 1000, CurrencyType.MONEY));
        StaticData.PD.Money = 1500;

        PressBuyWeapon();

        Assert.Equal(500, StaticData.PD.Money);
        Assert.True(m_Player.PlayerTarget.Inventory.Weapons.Check(WeaponsKinds.G_17));
        Assert.Equal(34, m_Player.ControlWeapon.GetAmmoInfo(WeaponsKinds.G_17).FullAmmo);
        Assert.Equal(34, StaticData.PD.Weapons[(int)WeaponsKinds.G_17]);
    }

    [Fact]
    public void PurchaseIsRefusedWhenCurrencyIsShortAndOnlyGemsShortageOpensTheGemsPanel()
    {
        BuildShop(Weapon(WeaponsKinds.G_17, 1000, CurrencyType.MONEY));
        StaticData.PD.Money = 999;
        StaticData.PD.Gems = 4;
        int gemsPanel = 0;
        m_Shop.ActiveGemsPanel += () => gemsPanel++;

        PressBuyWeapon();
        Assert.Equal(999, StaticData.PD.Money);
        Assert.False(m_Player.PlayerTarget.Inventory.Weapons.Check(WeaponsKinds.G_17));
        Assert.Equal(0, gemsPanel);

        // The weapon button pays in money; a gems-priced weapon the player can afford neither
        // way asks for gems.
        var forGems = Weapon(WeaponsKinds.M_2004, 1000, CurrencyType.GEMS);
        forGems.PriceGems = 5;
        SerializedFields.Set(m_Shop, "shopModel", forGems);
        PressBuyWeapon();
        Assert.Equal(999, StaticData.PD.Money);
        Assert.Equal(4, StaticData.PD.Gems);
        Assert.False(m_Player.PlayerTarget.Inventory.Weapons.Check(WeaponsKinds.M_2004));
        Assert.Equal(1, gemsPanel);
    }

    [Fact]
    public void AWeaponSkinIsSoldOnce()
    {
        var skin = Weapon(WeaponsKinds.G_17, 1000, CurrencyType.MONEY);
        skin.ADD_ID = 2;
        BuildShop(skin);
        StaticData.PD.Money = 5000;

        PressBuyWeapon();
        Assert.True(m_Player.ControlWeapon.CheckSkin(WeaponsKinds.G_17, 2));
        Assert.Equal(4000, StaticData.PD.Money);

        PressBuyWeapon();
        Assert.Equal(4000, StaticData.PD.Money);
        Assert.Equal(34, m_Player.ControlWeapon.GetAmmoInfo(WeaponsKinds.G_17).FullAmmo);
    }

    private static ShopWeapon Weapon(WeaponsKinds kind, int price, CurrencyType currency)
    {
        return new ShopWeapon { Kind = kind, PriceMoney = price, CurrentCurrency = currency, Available = 1, ADD_ID = 0, AddCountAmmo = 34 };
    }

    /// <summary>
    /// The player (the character with what PlayerController.Start binds, and the input rig its
    /// Update reads) and the shop window with its weapon on show, as the shop's SetStore leaves it.
    /// </summary>
    private void BuildShop(ShopWeapon weapon)
    {
        EngineLoop.Build(() =>
        {
            BuildInputRig();
            BuildCameraRig();
            BuildPlayer(inventory: true);

            m_Shop = new GameObject("ShopAndHouse").AddComponent<UIShopAndHouse>();
            m_BuyButton = Button("BuyButton");
            SerializedFields.Set(SerializedFields.Get(m_Shop, "ItemWindowNew"), "BuyButton", m_BuyButton);
            SerializedFields.Set(SerializedFields.Get(m_Shop, "ShopOther"), "CloseButton", Button("CloseButton"));
        });
        m_Player = PlayerController.I;
        SerializedFields.Set(m_Shop, "shopModel", weapon);
        int subtype;
        StaticDataObjects.Weapons.SubtypeByType((int)weapon.Kind, out subtype);
        SerializedFields.Set(m_Shop, "curCat", new DataCategory { ID = subtype, Types = new TypeData[0] });
        EngineLoop.Step();
    }

    private static UIPointerDownUpElements Button(string name)
    {
        var trigger = new GameObject(name + "Trigger", typeof(RectTransform)).AddComponent<Image>();
        var button = new GameObject(name).AddComponent<UIPointerDownUpElements>();
        SerializedFields.Set(button, "m_Elements", new[] { new UIPointerDownUpElements.Element { Trigger = trigger } });
        return button;
    }

    private void PressBuyWeapon()
    {
        var at = new PointerEventData(null) { position = Vector2.zero };
        ExecuteEvents.Execute(m_BuyButton.gameObject, at, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.Execute(m_BuyButton.gameObject, at, ExecuteEvents.pointerUpHandler);
    }
}
