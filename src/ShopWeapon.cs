/*
 * Shop entry for a weapon that can be bought or refilled, with four prices: MONEY and GEMS for the
 * weapon, ALTERMONEY and ALTERGEMS for ammo. A purchase deducts the matching price, adds ammo and
 * the skin given by ADD_ID, then raises two static events. Ownership depends on ADD_ID: a skin
 * entry when above zero, an ammo entry otherwise.
 */
using System;
using UnityEngine;

/// <summary>
/// Чекает оружие, покупает и прочее..
/// </summary>
[System.Serializable]
public class ShopWeapon : WeaponModel, IShopModel
{
    /// <summary>
    /// One argument object shared by every purchase and instance; each BuyEvent2 raise overwrites
    /// its fields, and ID changes only through SetID, so it keeps its last value across purchases.
    /// </summary>
    static ShopWeapon.Args m_Args = new Args();

    public static event Action<WeaponsSubTypes> BuyEvent;

    public static void SetID(string id)
    {
        m_Args.ID = id;
    }


    public static event Action<ShopWeapon.Args> BuyEvent2;

    public int AddCountAmmo;
    public int PriceMoney;
    public int AmmoPriceMoney;

    public int PriceGems;
    public int AmmoPriceGems;

    public CurrencyType CurrentCurrency;

    /// <summary>
    /// Валюта, устанавливается изначально при инициализации.
    /// </summary>
    public CurrencyType GetCurrency()
    {
        return CurrentCurrency;
    }

    public int GetPrice(CurrencyType Currency)
    {
        switch (Currency)
        {
            case CurrencyType.MONEY:
                return PriceMoney;
            case CurrencyType.GEMS:
                return PriceGems;
            case CurrencyType.ALTERMONEY:
                return AmmoPriceMoney;
            case CurrencyType.ALTERGEMS:
                return AmmoPriceGems;
        }

        // Fallback price for currencies without a case.
        return 100;
    }

    /// <summary>
    /// Покупка оружия или патронов. Валюта передается, потому что иногда можно купить за одну валюту, а иногда за другую.
    /// </summary>
    public bool Buy(CurrencyType Currency)
    {
        if (GetStatus(Currency) == StatusModelShop.CanBuy)
        {
            InnerBuy(Currency);

            return true;
        }

        return false;
    }

    /// <summary>
    /// Two separate if/else chains, so at most one deduction runs; ammo and the skin are added
    /// whatever the currency.
    /// </summary>
    void InnerBuy(CurrencyType Currency)
    {
        //Покупка оружия или пополнение
        if (Currency == CurrencyType.MONEY)
        {
            MonoSingleton<PlayerController>.I.ControlCurrency.Money -= PriceMoney;
        }
        else if (Currency == CurrencyType.ALTERMONEY)
        {
            MonoSingleton<PlayerController>.I.ControlCurrency.Money -= AmmoPriceMoney;
        }
        if (Currency == CurrencyType.GEMS)
        {
            MonoSingleton<PlayerController>.I.ControlCurrency.Gems -= PriceGems;
        }
        else if (Currency == CurrencyType.ALTERGEMS)
        {
            MonoSingleton<PlayerController>.I.ControlCurrency.Gems -= AmmoPriceGems;
        }

        MonoSingleton<PlayerController>.I.ControlWeapon.AddWeaponAmmo(Kind, AddCountAmmo);
        MonoSingleton<PlayerController>.I.ControlWeapon.AddSkin(Kind, ADD_ID);

        int st;

        // Resolves the subtype from the weapon kind for both events.
        StaticDataObjects.Weapons.SubtypeByType((int)Kind, out st);

        if (BuyEvent != null)
        {
            BuyEvent((WeaponsSubTypes)st);
        }

        if (BuyEvent2 != null)
        {
            m_Args.Set(Currency, Kind, (WeaponsSubTypes)st, ADD_ID);
            BuyEvent2(m_Args);
        }
    }

    /// <summary>
    /// Статус модели, относительно валюты
    /// </summary>
    public StatusModelShop GetStatus(CurrencyType Currency)
    {
        // Same order as the other shop entries, with ALTERMONEY and ALTERGEMS compared against the
        // ammo prices; for example 300 gems with AmmoPriceGems 250 gives CanBuy for ALTERGEMS.
        if (Available == 0)
        {
            return StatusModelShop.Unavailable;
        }

        if (IsBought())
        {
            return StatusModelShop.Bought;
        }

        if (Currency == CurrencyType.MONEY)
        {
            return MonoSingleton<PlayerController>.I.ControlCurrency.Money >= PriceMoney ?
                StatusModelShop.CanBuy : StatusModelShop.NoCanBuyForCurrency;
        }

        if (Currency == CurrencyType.ALTERMONEY)
        {
            return MonoSingleton<PlayerController>.I.ControlCurrency.Money >= AmmoPriceMoney ?
                StatusModelShop.CanBuy : StatusModelShop.NoCanBuyForCurrency;
        }

        if (Currency == CurrencyType.GEMS)
        {
            return MonoSingleton<PlayerController>.I.ControlCurrency.Gems >= PriceGems ?
                StatusModelShop.CanBuy : StatusModelShop.NoCanBuyForCurrency;
        }

        if (Currency == CurrencyType.ALTERGEMS)
        {
            return MonoSingleton<PlayerController>.I.ControlCurrency.Gems >= AmmoPriceGems ?
                StatusModelShop.CanBuy : StatusModelShop.NoCanBuyForCurrency;
        }

        return StatusModelShop.NoCanBuyForCurrency;
    }

    /// <summary>
    /// Внутренняя проверка статуса. Статусы "bought" и "noBuy"
    /// </summary>
    public bool IsBought()
    {
        PlayerWeaponControl weaponControl = MonoSingleton<PlayerController>.I.ControlWeapon;

        // With ADD_ID 0 the entry counts as owned while ammo is full, so a full weapon reports
        // Bought and Buy refuses a refill.
        return ADD_ID > 0 ? weaponControl.CheckSkin(Kind, ADD_ID) : weaponControl.IsFullAmmo(Kind);
    }

    /// <summary>
    /// Payload of BuyEvent2 describing the latest purchase.
    /// </summary>
    public class Args
    {
        public CurrencyType CurrencyType;
        public WeaponsKinds Kind;
        public WeaponsSubTypes SubType;
        public int AddID;
        public string ID;

        public void Set(CurrencyType currencyType, WeaponsKinds kind, WeaponsSubTypes subType, int addID)
        {
            CurrencyType = currencyType;
            Kind = kind;
            SubType = subType;
            AddID = addID;
        }
    }
}
