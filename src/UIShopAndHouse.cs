/*
 * Runs one modal window that acts either as an item shop or as a house storage view, depending on
 * whether SetStore or SetHouse opened it. Each entry point stores its controller, points the
 * SetItem delegate at the matching refresh method, then opens the window and loads categories from
 * an ISelectionCategoryItems source through SetData. Category and item clicks from the nested view
 * helpers come back as callbacks. These update indexCategory, indexItem and curCat and re-run
 * SetItem, which asks the controller for a model and fills the 3D preview, stats and buy or use
 * buttons. Nested serializable classes keep pooled button lists and a cache of preview objects.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using PrilaVan;

public class UIShopAndHouse : IPanelElementUI
{
    /// <summary>
    /// IDs of categories the player has already seen. The field outlives each opening, so a
    /// category that appears later can be flagged New. An ID may be stored more than once; lookups
    /// only test membership.
    /// </summary>
    private List<int> m_NewCategoriesData;
    /// <summary>
    /// Holds the category array from the current source. WeaponTypeListC.SetCategories sorts this
    /// array in place, so later indices refer to the sorted order.
    /// </summary>
    private UIDataCategoriesWindow CategoriesData = new UIDataCategoriesWindow();
    private GameObject go;

    /// <summary>
    /// Item name, lock, counter and prev/next arrows; used by the house refresh.
    /// </summary>
    public WindowItems Items;
    /// <summary>
    /// Tab containers used for house categories; the shop lists its categories in WeaponTypeList
    /// instead.
    /// </summary>
    public WindowCategories Categories;

    /// <summary>
    /// Category source given to SetSelection and read once per opening in SetData.
    /// </summary>
    private ISelectionCategoryItems cntr;
    /// <summary>
    /// indexCategory is an index into CategoriesData.Categories; indexItem is an index into
    /// curCat.Types.
    /// </summary>
    private int indexCategory, indexItem;
    /// <summary>
    /// Both counts are zeroed in SetData; a zero count makes prev/next clicks do nothing.
    /// </summary>
    private int countCategories, countItems;
    /// <summary>
    /// Category whose Types the item index walks; it is set by SetCategory.
    /// </summary>
    private DataCategory curCat;

    [SerializeField]
    private WeaponTypeListC WeaponTypeList;
    [SerializeField]
    private WeaponsListC WeaponsList;
    [SerializeField]
    private ItemWindowNewC ItemWindowNew;
    [SerializeField]
    private ShopOthersC ShopOther;
    [SerializeField]
    private ShopHeadLine ShopHead;
    [SerializeField]
    private BuyButtons ButtonsStore;
    /// <summary>
    /// Store controller given to SetStore; it produces a shop model per category, type and ADD_ID.
    /// </summary>
    private IStore storeCntrl;
    /// <summary>
    /// Model of the item shown now, replaced on every shop refresh and used by the buy handlers.
    /// </summary>
    private IShopModel shopModel;

    public HouseHeadLine HouseHead;
    public HouseButtons ButtonsHouse;
    /// <summary>
    /// House controller given to SetHouse; it produces a house model per category, type and ADD_ID.
    /// </summary>
    private House.IHouseElement houseCntrl;
    /// <summary>
    /// Model of the house item shown now; OnClickHouseButton acts on it.
    /// </summary>
    private House.IHouseModel houseModel;

	/// <summary>
	/// Preview of the current model for the house path.
	/// </summary>
	public ViewModel ModelView;

	/// <summary>
	/// Raised when a gem-priced item cannot be afforded, so a listener can offer gems.
	/// </summary>
	public event Action ActiveGemsPanel;

    /// <summary>
    /// Points at SetShopItemNew or SetHouseItem, chosen by SetTypeObject. Every selection change
    /// calls it to redraw the current item.
    /// </summary>
    private Action SetItem;

	#region button's methods
    /// <summary>
    /// Prev/next arrow handler. It acts only when status is false. id 0 steps back and id 1 steps
    /// forward, and the index wraps within the current category.
    /// </summary>
    private void OnClickNextPrevButton(int id, bool status)
    {
        if (status) return;
        if (countCategories == 0 || countItems == 0) return;

        // id + id - 1 maps 0 to -1 and 1 to +1. With 3 items at index 0, pressing id 0 gives -1,
        // which wraps to 2.
        indexItem += id + id - 1;

        if (indexItem < 0)
            indexItem = curCat.Types.Length - 1;
        else
        if (indexItem == curCat.Types.Length)
            indexItem = 0;

        SetItem();
    }

    private void OnClickCategoryButtons(int id, bool status)
    {
        // Ignores the true notification and any tab index outside the loaded categories. A valid
        // tab opens that category at its first item.
        if (status || id < 0 || id >= CategoriesData.Categories.Length) return;

        SetCategory(id, 0);
    }
	#endregion

	/// <summary>
	/// Shared opening step for both modes. SetTypeObject must already have run so that SetItem is
	/// set; SetStore and SetHouse do this first. Active(true) comes before SetData because
	/// SetCategory returns early unless isActive is 1.
	/// </summary>
	public void SetSelection(ISelectionCategoryItems control)
	{
		Active(true);
		BlurCamAndHideHUD(true);

        cntr = control;
        SetData();
    }

	/// <summary>
	/// Selects a category by its position in the sorted CategoriesData array and redraws the item.
	/// It does nothing while the panel is not active or when an index is negative. It also does
	/// nothing when the category index is out of range. indItem is not range-checked here; the
	/// refresh methods return early when it is past the end.
	/// </summary>
	public void SetCategory(int indCateg, int indItem = 0)
	{
        if (isActive != 1 || indCateg < 0 || indItem < 0 || indCateg >= CategoriesData.Categories.Length) return;

        indexCategory = indCateg;
        indexItem = indItem;
        curCat = CategoriesData.Categories[indexCategory];
        countItems = curCat.Types.Length;

        SetItem();
	}

    /// <summary>
    /// Tutorial hook that simulates a tap on a category button. Shop buttons carry category IDs, so
    /// id is a category ID, not a position.
    /// </summary>
    public void ForTutorialClickOnType(int id)
    {
        WeaponTypeList.ClickOnType(id);
    }

    /// <summary>
    /// Tutorial hook that simulates a tap on an item slot, given by its position in the slot list.
    /// </summary>
    public void ForTutorialClickOnWeapon(int id)
    {
        WeaponsList.ClickOnWeapon(id);
    }

    /// <summary>
    /// Tutorial hook that runs the main buy path (type 0, the item's own currency) and returns the
    /// model that the shop model then holds.
    /// </summary>
    public Model ForTutorialClickOnBuyWeapon()
    {
        OnClickBuyButton(0);
        return shopModel.GetModel;
    }

    /// <summary>
    /// Tutorial hook that runs the ammo purchase (type 2) and returns the current model.
    /// </summary>
    public Model ForTutorialClickOnBuyAmmo()
    {
        OnClickBuyButton(2);
        return shopModel.GetModel;
    }

    #region Shop methods
    /// <summary>
    /// Callback from WeaponTypeList, which passes a category ID. It finds the category with that ID
    /// in the sorted array, clears its New flag and records it as seen. It then rebuilds the item
    /// slots for it and selects its first item. An unknown ID does nothing.
    /// </summary>
    private void OnClickAtShopCategory(int id)
    {
        for (int i = CategoriesData.Categories.Length - 1; i >= 0; i--)
        {
            if (id == CategoriesData.Categories[i].ID)
            {
                CategoriesData.Categories[i].New = false;
                m_NewCategoriesData.Add(id);
                // The slots must be rebuilt before SetCategory so that the slot highlight and the
                // new curCat describe the same category.
                WeaponsList.SetCategories(CategoriesData.Categories[i], storeCntrl);
                SetCategory(i, 0);
                indexCategory = id;
                return;
            }
        }
    }

    private void OnClickAtShopWeapon(int id)
    {
        indexItem = id;
        SetItem();
    }

    /// <summary>
    /// Buy handler. currencyType 0 comes from the item button and 2 from the ammo button. On
    /// success it redraws the item window and the chosen-item markers. A failed gem purchase that
    /// is only short of funds raises ActiveGemsPanel.
    /// </summary>
    void OnClickBuyButton(int currencyType)
    {
        // Type 0 buys the item in its own currency (money or gems); 2 buys ammo.
        if (shopModel.Buy(currencyType == 0 ? shopModel.GetCurrency() : (CurrencyType)currencyType))
        {
            SetShopItemNew();
            WeaponsList.SetChoose(curCat);
        }
        else
        {
            if (shopModel.GetCurrency() == CurrencyType.GEMS && shopModel.GetStatus(CurrencyType.GEMS) == StatusModelShop.NoCanBuyForCurrency)
            {
                if (ActiveGemsPanel != null) ActiveGemsPanel();
            }
        }
    }
    #endregion

    #region Shop
    /// <summary>
    /// Opens the window as a shop: it stores the store controller and selects the shop refresh
    /// before loading categories.
    /// </summary>
    public void SetStore(ISelectionCategoryItems selector, IStore control)
	{
		storeCntrl = control;

        SetTypeObject(MyObjectType.SHOP);
        SetSelection(selector);
    }

    private void SetShopItem()
	{
        if (indexItem >= curCat.Types.Length) return;

        shopModel = storeCntrl.GetShopModel(curCat.ID, curCat.Types[indexItem].ID, curCat.Types[indexItem].ADD_ID);
        Model model = shopModel.GetModel;
        ModelView.Set(model);

        CurrencyType currency = shopModel.GetCurrency();
        StatusModelShop status = shopModel.GetStatus(currency);

        bool showPrice = status == StatusModelShop.CanBuy || status == StatusModelShop.NoCanBuyForCurrency;
        string buttonText = showPrice ? shopModel.GetPrice(currency).ToString() : storeCntrl.StatusMessage(status);
        ButtonsStore.Set((int)currency, buttonText, status == StatusModelShop.CanBuy || 
            (currency == CurrencyType.GEMS && status == StatusModelShop.NoCanBuyForCurrency), showPrice, (int)currency == 0 ? MonoSingleton<SpriteData>.I.Money : MonoSingleton<SpriteData>.I.Gems); 
	}

    /// <summary>
    /// Shop refresh for the item at indexItem in curCat. It fetches a fresh shop model and fills
    /// the preview, stats, price and name. It then works out whether the item is owned, whether it
    /// can be bought and whether ammo can be bought. An index past the end of the category does
    /// nothing.
    /// </summary>
    private void SetShopItemNew()
    {
        if (indexItem >= curCat.Types.Length) return;

        shopModel = storeCntrl.GetShopModel(curCat.ID, curCat.Types[indexItem].ID, curCat.Types[indexItem].ADD_ID);
        Model model = shopModel.GetModel;
        ItemWindowNew.SetProperties(model);
        ItemWindowNew.ViewModl.Set(model);
        ItemWindowNew.SetPrice(shopModel.GetPrice(shopModel.GetCurrency()));
        ItemWindowNew.SetName(model.Name);
        // The ammo button shows one cage's worth of ammo and its ALTERMONEY price. Clothes and
        // cars have no ammo (the button is hidden); they and skins are owned once the shop says Bought.
        ShopWeapon weapon = shopModel as ShopWeapon;
        // Only ShopWeapon models have an ammo query. Any other model gets an AmmoInfo with
        // UnlimitAmmo set, which hides the ammo button.
        AmmoInfo ammoInfo = weapon != null ? MonoSingleton<PlayerController>.I.ControlWeapon.GetAmmoInfo(weapon.Kind) : new AmmoInfo { UnlimitAmmo = true };
        ItemWindowNew.SetAmmoInfo(ammoInfo.MaxCountAmmoInCage, shopModel.GetPrice(CurrencyType.ALTERMONEY));
        // A weapon with ADD_ID 0 counts as owned when it is in the player's inventory. Any other
        // item counts as owned only when its status in its own currency is Bought.
        bool owned = weapon != null && weapon.ADD_ID == 0 ? MonoSingleton<PlayerController>.I.PlayerTarget.Inventory.Weapons.Check(weapon.Kind) : shopModel.GetStatus(shopModel.GetCurrency()) == StatusModelShop.Bought;
        // A GEMS item that cannot be afforded stays clickable so the purchase attempt can open the
        // gem panel.
        StatusModelShop status = shopModel.GetStatus(shopModel.GetCurrency());
        bool canBuyWeapon = status == StatusModelShop.CanBuy || shopModel.GetCurrency() == CurrencyType.GEMS && status == StatusModelShop.NoCanBuyForCurrency;
        bool isFullAmmo = ammoInfo.IsFullAmmo;
        bool unlimited = ammoInfo.UnlimitAmmo;
        // Ammo is priced in ALTERMONEY, so its affordability is checked in that currency
        // separately from the item's own currency.
        bool canBuyAmmo = shopModel.GetStatus(CurrencyType.ALTERMONEY) == StatusModelShop.CanBuy;
        // The ammo button needs all three: the weapon is owned, its ammo is not full and the ammo
        // price is affordable.
        ItemWindowNew.SetButtons(owned, canBuyWeapon, owned && !isFullAmmo && canBuyAmmo, unlimited);
    }

    private void OnChangeMoney(int count)
    {
        ShopHead.SetMoney(count);
    }

    private void OnChangeGems(int count)
    {
        ShopHead.SetGems(count);
    }
	#endregion

	#region House
	/// <summary>
	/// Use button handler for the house. It acts on houseModel, the model loaded by the last
	/// SetHouseItem.
	/// </summary>
	private void OnClickHouseButton()
	{
        // Select receives whether the item is currently usable. The view is refreshed only when
        // the selection succeeded and left the window open (a car taken out closes it).
        bool select = houseModel.Select(houseModel.GetStatus() == StatusModelHouse.CanUse);
        if (select && IsActive)
            SetHouseItem();
	}

    /// <summary>
    /// Opens the window as a house view. It stores the house controller, selects the house refresh,
    /// then opens and loads categories.
    /// </summary>
    public void SetHouse(ISelectionCategoryItems selector, House.IHouseElement control)
	{
		houseCntrl = control;

        SetTypeObject(MyObjectType.HOUSE);
		// Highlights the head-line tab whose index equals the house type's integer value.
		HouseHead.Set((int)control.GetHouseType());
        SetSelection(selector);
    }

	/// <summary>
	/// House refresh for the item at indexItem in curCat. It fetches the house model and shows its
	/// name, lock state, position counter and preview. It then sets the use button message, and
	/// whether the button is clickable, from the item's status.
	/// </summary>
	private void SetHouseItem()
    {
        if (indexItem >= curCat.Types.Length) return;

        houseModel = houseCntrl.GetHouseModel(curCat.ID, curCat.Types[indexItem].ID, curCat.Types[indexItem].ADD_ID);
        Model model = houseModel.GetModel;
        // The counter shows indexItem + 1 out of the category size, e.g. "2/5".
        Items.Set(model, indexItem, curCat.Types.Length);
        ModelView.Set(model);

        StatusModelHouse status = houseModel.GetStatus();
        // CanSelect receives whether the status is CanUse, and its result decides whether the use
        // button is clickable.
        ButtonsHouse.Set(houseCntrl.StatusMessage(status), houseModel.CanSelect(status == StatusModelHouse.CanUse));
    }

    #endregion

    /// <summary>
    /// Wires every nested view's events to this panel's handlers once. The shop type list passes
    /// category IDs and the shop item list passes slot positions.
    /// </summary>
    void Awake()
    {
        WeaponTypeList.SetCallback(OnClickAtShopCategory);
        WeaponsList.SetCallback(OnClickAtShopWeapon);
        ItemWindowNew.Init(OnClickBuyButton);
        ShopOther.CloseButton.Callback += CloseWindow;
        Items.Init(OnClickNextPrevButton);
        Categories.Init(OnClickCategoryButtons);
        ButtonsHouse.Init(OnClickHouseButton);
    }

    /// <summary>
    /// Turning the window on cancels any pending destruction of cached preview objects and
    /// activates the preview camera mode.
    /// </summary>
    void OnEnable()
    {
        ItemWindowNew.ViewModl.Active(true);
    }

    /// <summary>
    /// Turning the window off hides the preview, schedules cached preview objects for delayed
    /// destruction and restores the HUD and camera blur.
    /// </summary>
    void OnDisable()
    {
        ItemWindowNew.ViewModl.Active(false);
        BlurCamAndHideHUD(false);
        if (MonoSingleton<PlayerController>.Can) MonoSingleton<PlayerController>.I.ControlCurrency.ChangeMoney -= OnChangeMoney;
    }

	/// <summary>
	/// Close button handler. It closes only on the false notification and also restores the HUD.
	/// </summary>
	void CloseWindow(int id, bool state)
	{
		if (!state)
		{
			Active(false);
            BlurCamAndHideHUD(false);
		}
	}

    /// <summary>
    /// Reloads categories for the current source and opens the first available one. In shop mode
    /// the type list's own callback has already opened its first category before the loop below
    /// runs.
    /// </summary>
    void SetData()
    {
        // Zeroed first so that prev/next clicks stay inert until a category is actually selected.
        countCategories = countItems = 0;
        // Binds the preview image to the shared render texture, creating the texture on first use.
        ItemWindowNew.ViewModl.Init();

        CategoriesData.Categories = cntr.GetCategories();
        countCategories = CategoriesData.Categories.Length;

        // Must run before the lists are filled so that New badges reflect categories not seen
        // before.
        SetNewCategoriesData(ref CategoriesData.Categories);

        // The house lists its categories in its own tabs; the shop list is the shop's alone.
        if (SetItem == SetShopItemNew) WeaponTypeList.SetCategories(CategoriesData);
        else Categories.Set(CategoriesData);

        // The preview image is enabled while categories load and then set to match whether any
        // available category was found.
        ItemWindowNew.ViewModl.Img.enabled = countCategories > 0;
        bool categoryOpened = false;
        // Picks the first available category in array order. In shop mode the array is already
        // sorted with available categories first.
        for (int i = 0; i < CategoriesData.Categories.Length; i++)
        {
            if (CategoriesData.Categories[i].Available)
            {
                SetCategory(i);
                categoryOpened = true;
                break;
            }
        }
        // With no available category, the preview image stays hidden and no item is selected.
        ItemWindowNew.ViewModl.Img.enabled = categoryOpened;
    }

    /// <summary>
    /// Marks newly available categories. On the first load the seen list is empty, so every
    /// available ID is recorded and nothing is flagged. On later loads, any available category
    /// whose ID is not in the list gets New = true. Example: seen {3, 5} and available IDs 3, 5 and
    /// 7 flag only 7.
    /// </summary>
    private void SetNewCategoriesData(ref DataCategory[] data)
    {
        if (m_NewCategoriesData == null)
        {
            m_NewCategoriesData = new List<int>();
        }

        // The first call only seeds the list; nothing counts as new on the first visit.
        if (m_NewCategoriesData.Count == 0)
        {
            for (int i = data.Length - 1; i >= 0; i--)
            {
                if (data[i].Available)
                {
                    m_NewCategoriesData.Add(data[i].ID);
                }
            }
            return;
        }

        for (int i = data.Length - 1; i >= 0; i--)
        {
            bool alreadySeen = false;
            for (int j = m_NewCategoriesData.Count - 1; j >= 0; j--)
            {
                if (m_NewCategoriesData[j] == data[i].ID)
                {
                    alreadySeen = true;
                    break;
                }
            }
            if (alreadySeen) continue;

            // Unavailable unseen categories are not flagged, and they are not recorded either, so
            // they can be flagged once they become available.
            if (data[i].Available)
            {
                data[i].New = true;
            }
        }
    }

    /// <summary>
    /// Calls the game panel only when its singleton exists, so closing during teardown skips it.
    /// </summary>
    private void BlurCamAndHideHUD(bool state)
    {
        if(MonoSingleton<UIGamePanel>.Can) MonoSingleton<UIGamePanel>.I.BlurCamAndHideHUD(state);
    }

    /// <summary>
    /// Chooses which refresh SetItem runs. SetData compares SetItem with SetShopItemNew to decide
    /// which category list to fill.
    /// </summary>
    void SetTypeObject(MyObjectType type)
    {
        if (type == MyObjectType.SHOP)
        {
            SetItem = SetShopItemNew;
        }
        if (type == MyObjectType.HOUSE)
        {
            SetItem = SetHouseItem;
        }
    }

    /// <summary>
    /// House category tabs: a fixed set of containers filled by position.
    /// </summary>
    [Serializable]
    public class WindowCategories
    {
        public UIShopContainer[] Categories;
        public UIPointerDownUpElements CategoryButtons;
        public Sprite ActiveCategory, DeactiveCategory;

        /// <summary>
        /// Does nothing when no button set is assigned; otherwise it subscribes the click callback
        /// and gives every container its active and inactive sprites.
        /// </summary>
        public void Init(Action<int, bool> callback)
        {
            if (CategoryButtons)
            {
                CategoryButtons.Callback += callback;

                for (int i = 0; i < Categories.Length; i++)
                {
                    Categories[i].Init(ActiveCategory, DeactiveCategory);
                }
            }
        }

        /// <summary>
        /// Fills container i from category i and hides containers with no matching category.
        /// Categories beyond the container count are not shown.
        /// </summary>
        public void Set(UIDataCategoriesWindow data)
        {
            int len = data.Categories.Length;

            for (int i = 0; i < Categories.Length; i++)
            {
                if(i < len) Categories[i].Set(data.Categories[i]);
                else Categories[i].Active(false);
			}
        }

        /// <summary>
        /// Gives the chosen tab the active sprite and every other tab the inactive one. An
        /// out-of-range index changes nothing.
        /// </summary>
        public void SetActiveCategory(int activeCategory)
        {
            if (activeCategory < 0 || activeCategory >= Categories.Length) return;

			for (int i = 0; i < Categories.Length; i++)
			{
				Categories[i].SetActiveSprite(false);
			}

            Categories[activeCategory].SetActiveSprite(true);
        }
    }

    /// <summary>
    /// Item details panel for the house view: name and lock, stat sliders, and a position counter.
    /// </summary>
    [Serializable]
    public class WindowItems
    {
        public UIPointerDownUpElements PrevNextButtons;
        public ItemsInfo InfoItems;
        public PropertyItems Property;
        public Text Count;

        public void Init(Action<int, bool> PrevNextCallback)
        {
            PrevNextButtons.Callback += PrevNextCallback;
        }

        /// <summary>
        /// Lock is shown when Available is anything but 1. The small icon appears only when the
        /// model's count string is non-empty.
        /// </summary>
        public void Set(Model item, int ind, int count)
        {
            InfoItems.Set(item.Name, !(item.Available == 1), item.GetCount());
            Property.Set(item.ViewStats());
            SetCount(ind, count);
        }

        /// <summary>
        /// A category with fewer than two items shows no counter.
        /// </summary>
        public void SetCount(int current, int count)
        {
            // Integer addition runs first: current 0 and count 3 give 0 + 1 = 1, then "1/3".
            if (count < 2) Count.text = string.Empty;
            else Count.text = current + 1 + "/" + count;
        }
        [Serializable]
        public class PropertyItems
        {
            public PropertyStats[] stats;

            /// <summary>
            /// Fills slider rows in order. Rows with no matching stat, or whose stat has an empty
            /// name, are hidden. A null array leaves every row as it was.
            /// </summary>
            public void Set(Stats[] local_stats)
            {
                if (local_stats == null) return;

                for (int i = 0; i < stats.Length; i++)
                {
                    if (i < local_stats.Length && !String.IsNullOrEmpty(local_stats[i].Name)) stats[i].Set(local_stats[i]);
                    else stats[i].Active(false);
                }
            }

            [Serializable]
            public class PropertyStats
            {
                public Text Name;
                public Slider Slider;

                public void Set(Stats _stats)
                {
                    Name.text = _stats.Name;
                    Slider.value = _stats.Value;
                    Active(true);
                }

                /// <summary>
                /// Writes to the slider object and label only when the state differs.
                /// </summary>
                public void Active(bool status)
                {
                    var go = Slider.gameObject;
                    if (go.activeSelf != status) go.SetActive(status);
                    if (Name.enabled != status) Name.enabled = status;
                }
            }
        }

        [Serializable]
        public class ItemsInfo
        {
            public Text Name;
            public Image LockImg;
            public Image IconItem;
            public Text Count;

            /// <summary>
            /// The icon is tied to the count text: an empty count hides the icon.
            /// </summary>
            public void Set(string _name, bool isLock, string count = "")
            {
                Name.text = _name;
                IconItem.enabled = !string.IsNullOrEmpty(count);
                Count.text = count;
                LockImg.enabled = isLock;
            }
        }
    }

    /// <summary>
    /// Shop header with money and gem labels; each label is updated only when it is assigned.
    /// </summary>
    [Serializable]
    public class ShopHeadLine
    {
        public GameObject HeadLinePanel;
        public UILabel Money;
        public UILabel Gems;

        public void Active(bool status)
        {
            if (HeadLinePanel.activeSelf != status) HeadLinePanel.SetActive(status);
        }

        public void SetMoney(int count)
        {
            if (Money)
                Money.Set(count);
        }

        public void SetGems(int count)
        {
            if (Gems)
                Gems.Set(count);
        }
    }

    /// <summary>
    /// One trigger with several price buttons, of which only the button at the given index is
    /// shown.
    /// </summary>
    [Serializable]
    public class BuyButtons
    {
        public BuyButton[] Buttons;
        public UIPointerDownUpElements BuyButtonsTrigger;
        public Sprite ActiveSprite, DeactiveSprite;
        private Action<int> callback;



        /// <summary>
        /// Stores the callback and subscribes to the trigger only when a trigger is assigned.
        /// </summary>
        public void Init(Action<int> call)
        {
            callback = call;
            if (BuyButtonsTrigger) BuyButtonsTrigger.Callback += OnClickButtonTrigger;
        }

        /// <summary>
        /// Passes the button index on the false notification only.
        /// </summary>
        private void OnClickButtonTrigger(int id, bool status)
        {
            if (status) return;
            if (callback != null) callback(id);
        }

        /// <summary>
        /// Hides and disables every button, then shows only the button at id with either a price
        /// and currency icon or a message. id must be a valid index into Buttons. When active is
        /// false, the button is visible but shows the inactive sprite and cannot be clicked.
        /// </summary>
        public void Set(int id, string str, bool active, bool withIcon, Sprite sprite)
        {
            if (!BuyButtonsTrigger) return;

            for (int i = 0; i < Buttons.Length; i++)
            {
                Buttons[i].Active(false);
                BuyButtonsTrigger.ShowVisual(i, false);
                BuyButtonsTrigger.ActiveClickable(i, false);
            }

            Buttons[id].Active(true);
            Buttons[id].Set(str, sprite, withIcon);

            BuyButtonsTrigger.ShowVisual(id, true);
            BuyButtonsTrigger.SetTriggerSprite(id, active ? ActiveSprite : DeactiveSprite);
            BuyButtonsTrigger.ActiveClickable(id, active);
        }

        /// <summary>
        /// Turns only the visual at index 0 on or off, but turns every button's texts and icon on
        /// or off.
        /// </summary>
        public void Active(bool status)
        {
            if (BuyButtonsTrigger)
            {
                BuyButtonsTrigger.ShowVisual(0, status);

                for (int i = 0; i < Buttons.Length; i++)
                {
                    Buttons[i].Active(status);
                }
            }
        }

        /// <summary>
        /// Price or message display for one buy button, with a cached on/off state.
        /// </summary>
        [Serializable]
        public class BuyButton
        {
            public Text PriceText;
            public Image IconCurrency;
            public Text Message;

            /// <summary>
            /// Starts at -1 so that the first Active call, true or false, always applies.
            /// </summary>
            private int isActive = -1;

            public bool IsActive { get { return isActive == 1; } }

            public void Active(bool status)
            {
                int _st = status ? 1 : 0;
                if (isActive == _st) return;

                PriceText.enabled = status;
                IconCurrency.enabled = status;
                Message.enabled = status;

                isActive = _st;
            }

            /// <summary>
            /// Shows either price and icon or only the message, depending on withIcon. It marks the
            /// button active without going through Active, so a following Active(true) changes
            /// nothing.
            /// </summary>
            public void Set(string str, Sprite sprite, bool withIcon)
            {
                PriceText.enabled = withIcon;
                Message.enabled = !withIcon;
                IconCurrency.enabled = withIcon;

                if (withIcon)
                {
                    IconCurrency.sprite = sprite;
                    PriceText.text = str;
                }
                else
                {
                    Message.text = str;
                }

                isActive = 1;
            }
        }
    }

    /// <summary>
    /// Scrollable column of shop category buttons built from a template. Each button carries a
    /// category ID and reports it to the callback when tapped.
    /// </summary>
    [Serializable]
    public class WeaponTypeListC
    {
        public GameObject Template;
        public Transform Content;
        public Sprite Frame;

        /// <summary>
        /// Pool of spawned buttons; SetCategories grows or shrinks it to match the category count.
        /// </summary>
        private List<TypeButton> ListTB;
        private int count;
        private Action<int> callback;

        public WeaponTypeListC()
        {
            ListTB = new List<TypeButton>();
        }

        public void SetCallback(Action<int> act)
        {
            callback = act;
        }

        /// <summary>
        /// Appends one button whose ID is the running count, starting at 0 after Reset. _enabled
        /// picks the sprite variant and whether the button takes clicks.
        /// </summary>
        public void AddType(WeaponsSubTypes type, bool _enabled = true)
        {
            Transform _tf = UnityEngine.Object.Instantiate(Template).transform;
            // Passing true keeps the template's world position while reparenting, unlike
            // SetCategories, which passes false.
            _tf.SetParent(Content, true);
            UIComponentsContainer _ui = _tf.GetComponent<UIComponentsContainer>();
            TypeButton _tb = new TypeButton();
            _tb.SetComponents(_tf.gameObject, _ui.ImageComp, _ui.FrameComp, _ui.NewComp);
            _tb.SetFrameSprite(Frame);
            _tb.SetImageSprite(MonoSingleton<SpriteData>.I.GetWeaponSpriteInfo(type).Get(_enabled));
            _tb.SetAction(ClickOnType);
            _tb.SetID(count++);
            _tb.SetActive(_enabled);
            ListTB.Add(_tb);
        }

        /// <summary>
        /// Destroys every spawned button and restarts AddType numbering at 0.
        /// </summary>
        public void Reset()
        {
            count = 0;
            for (int i = ListTB.Count - 1; i >= 0; i--)
            {
                ListTB[0].Remove();
                ListTB.RemoveAt(0);
            }
        }

        /// <summary>
        /// Rebuilds the category buttons for a new source and reorders the shared array so that
        /// available categories come first. It then gives each button its category's sprite, ID,
        /// clickability and New badge. Finally it preselects the first button.
        /// </summary>
        public void SetCategories(UIDataCategoriesWindow cat)
        {
            int _catLen = cat.Categories.Length;
            // Buttons are reused; extra ones are created, and surplus ones are destroyed from the
            // front of the list.
            if (_catLen > ListTB.Count)
            {
                for (int i = _catLen - ListTB.Count; i > 0; i--)
                {
                    var _tf = UnityEngine.Object.Instantiate(Template).transform;
                    _tf.SetParent(Content, false);
                    var _ui = _tf.GetComponent<UIComponentsContainer>();
                    var _tb = new TypeButton();
                    _tb.SetComponents(_tf.gameObject, _ui.ImageComp, _ui.FrameComp, _ui.NewComp);
                    _tb.SetFrameSprite(Frame);
                    _tb.SetAction(ClickOnType);
                    ListTB.Add(_tb);
                }
            }

            if (_catLen < ListTB.Count)
            {
                for (int i = ListTB.Count - _catLen; i > 0; i--)
                {
                    ListTB[0].Remove();
                    ListTB.RemoveAt(0);
                }
            }

            // Stable move of available categories ahead of unavailable ones, done in place on the
            // caller's array. Example: [U, A1, U, A3] becomes [A1, U, U, A3], then [A1, A3, U, U].
            // Each available entry found after an unavailable one slides back past the unavailable
            // run.
            if (cat.Categories.Length > 1) {
                DataCategory _moved = null;
                var _unavailableSeen = false;
                for (var i = 0; i < cat.Categories.Length; ++i) {
                    if (!cat.Categories[i].Available) {
                        _unavailableSeen = true;
                    } else if (_unavailableSeen && cat.Categories[i].Available) {
                        _moved = cat.Categories[i];
                        var _ind = 0;
                        for (var j = i; j > 0; --j) {
                            if (!cat.Categories[j-1].Available) {
                                cat.Categories[j] = cat.Categories[j-1];
                            } else {
                                _ind = j;
                                break;
                            } 
                        }
                        cat.Categories[_ind] = _moved;
                    }
                }
            }

            // Unavailable categories get the disabled sprite and ignore raycasts, so they cannot
            // be tapped.
            for (int i = 0; i < _catLen; i++)
            {
                ListTB[i].SetImageSprite(MonoSingleton<SpriteData>.I.GetWeaponSpriteInfo((WeaponsSubTypes)cat.Categories[i].ID).Get(cat.Categories[i].Available));
                // The button ID is the category ID, not the position, so ClickOnType and the
                // callback receive category IDs.
                ListTB[i].SetID(cat.Categories[i].ID);
                ListTB[i].SetActive(cat.Categories[i].Available);
                ListTB[i].SetNew(cat.Categories[i].New);
            }
            // The scroll reset, frame highlight and initial callback only run when Content's
            // parent has a ScrollRect and there is a category. Else no category is preselected.
            var _sr = Content.parent.GetComponent<ScrollRect>();
            if (_sr == null || ListTB.Count == 0) return;
            _sr.normalizedPosition = new Vector2(0, 1);
            // After sorting, ListTB[0] is the first available category if any exists.
            SetCategoryFrame(ListTB[0].ID);
            callback(ListTB[0].ID);
        }

        /// <summary>
        /// Clears every frame, then frames the button with the given ID and hides its New badge.
        /// Scanning from the end means the last button with that ID is the one framed. An unknown
        /// ID leaves every button unframed.
        /// </summary>
        private void SetCategoryFrame(int id)
        {
            int selectInd = -1;
            // Every button is unframed first, so at most one frame is left on.
            for (int i = ListTB.Count - 1; i >= 0; i--)
            {
                ListTB[i].SetFrame(false);
                if (selectInd == -1 && ListTB[i].ID == id)
                    selectInd = i;
            }
            if (selectInd > -1)
            {
                ListTB[selectInd].SetFrame(true);
                ListTB[selectInd].SetNew(false);
            }
        }

        /// <summary>
        /// Also used by the tutorial hook. It frames the button, then reports the category ID to
        /// the panel.
        /// </summary>
        public void ClickOnType(int id)
        {
            SetCategoryFrame(id);
            callback(id);
        }

        /// <summary>
        /// Wrapper around one spawned category button's images and its click component.
        /// </summary>
        [Serializable]
        public class TypeButton
        {
            private Image image, frame;
            private Image m_New, m_ClickableImage;
            private GameObject go;
            private ScrollAndClick sac;
            private int id;

            public int ID { get { return id; } }

            public void SetFrameSprite(Sprite _frame)
            {
                frame.sprite = _frame;
            }

            public void SetImageSprite(Sprite _image)
            {
                image.sprite = _image;
            }

            /// <summary>
            /// Must run before the other setters, since they use these references. The frame and
            /// New badge start hidden.
            /// </summary>
            public void SetComponents(GameObject _go, Image _image, Image _frame, Image _new)
            {
                go = _go;
                image = _image;
                frame = _frame;
                m_New = _new;
                frame.enabled = m_New.enabled = false;
            }

            /// <summary>
            /// The click component and clickable image are fetched on first use. SetActive depends
            /// on that fetch, so SetAction or SetID has to run before it.
            /// </summary>
            public void SetAction(Action<int> a)
            {
                if (sac == null) GetScrollAndClick();
                sac.OnClick += a;
            }

            public void SetID(int _id)
            {
                if (sac == null) GetScrollAndClick();
                sac.SetID(_id);
                id = _id;
            }

            /// <summary>
            /// Turning raycastTarget off stops the button from receiving taps while keeping it
            /// visible.
            /// </summary>
            public void SetActive(bool _state)
            {
                m_ClickableImage.raycastTarget = _state;
            }

            private void GetScrollAndClick()
            {
                sac = go.GetComponent<ScrollAndClick>();
                m_ClickableImage = go.GetComponent<Image>();
            }

            public void Remove()
            {
                GameObject.Destroy(go);
            }

            public void SetFrame(bool state)
            {
                frame.enabled = state;
            }

            public void SetNew(bool state)
            {
                m_New.enabled = state;
            }
        }
    }

    /// <summary>
    /// Item slot row for the current shop category: one slot per item in the category, with at
    /// least 7 slots. Each slot's ID is its position.
    /// </summary>
    [Serializable]
    public class WeaponsListC
    {
        public GameObject Template;
        public Transform Content;
        public Sprite SpriteOn;
        public Sprite SpriteOff;

        private List<TypeButton> ListTB;
        private Action<int> callback;

        public WeaponsListC()
        {
            ListTB = new List<TypeButton>();
        }

        public void SetCallback(Action<int> act)
        {
            callback = act;
        }

        /// <summary>
        /// Sizes the slot pool and fills each slot from the store's model for that item. It marks
        /// the player's chosen item and highlights slot 0.
        /// </summary>
        public void SetCategories(DataCategory weaps, IStore cntrl)
        {
            int _weapLen = weaps.Types.Length;
            // Pads short categories to 7 slots. With 4 items, slots 4 to 6 have no model and are
            // locked.
            _weapLen = _weapLen < 7 ? 7 : _weapLen;

            if (_weapLen > ListTB.Count)
            {
                for (int i = _weapLen - ListTB.Count; i > 0; i--)
                {
                    var _tf = UnityEngine.Object.Instantiate(Template).transform;
                    _tf.SetParent(Content, false);
                    var _ui = _tf.GetComponent<UIComponentsContainer>();
                    var _tb = new TypeButton();
                    _tb.SetComponents(_tf.gameObject, _ui.LockedComp, _ui.HaveComp, _ui.NameComp, SpriteOn, SpriteOff, _ui.FrameComp);
                    _tb.SetAction(ClickOnWeapon);
                    ListTB.Add(_tb);
                }
            }

            if (_weapLen < ListTB.Count)
            {
                for (int i = ListTB.Count - _weapLen; i > 0; i--)
                {
                    ListTB[0].Remove();
                    ListTB.RemoveAt(0);
                }
            }

            IShopModel _shopModel = null;
            Model _model = null;
            // Slots past the item count get no shop model and are locked, so they keep an empty
            // name.
            for (int j = 0; j < _weapLen; ++j)
            {
                _shopModel = weaps.Types.Length > j ? cntrl.GetShopModel(weaps.ID, weaps.Types[j].ID, weaps.Types[j].ADD_ID) : null;
                _model = _shopModel != null ? _shopModel.GetModel : null;
                
                // The slot ID is its position, which the panel uses directly as indexItem.
                ListTB[j].SetID(j);
                if (_model != null) ListTB[j].SetName(_model.Name);
                // Locked slots also stop taking taps and clear their name text.
                ListTB[j].SetLocked(_model != null ? _model.Available == 0 : true);
            }

            // SetChoose runs before SetWeapon(0); slot 0 must exist, and the 7-slot minimum makes
            // sure it does.
            SetChoose(weaps);
            SetWeapon(0);
        }

        public void ClickOnWeapon(int id)
        {
            SetWeapon(id);
            callback(id);
        }

        /// <summary>
        /// Asks the player's weapon control which weapon is chosen in this category. The category
        /// ID is cast to WeaponsSubTypes. Only a slot whose item type ID equals that weapon's TYPE
        /// gets the chosen marker. With no chosen weapon the ID is -1, and no slot is marked.
        /// </summary>
        public void SetChoose(DataCategory _weaps)
        {
            GlobalWeapon _choosenWeapon = MonoSingleton<PlayerController>.I.ControlWeapon.GetCurrentChooseWeaponInFamily((WeaponsSubTypes)_weaps.ID);
            int _choosenID = _choosenWeapon == null ? -1 : _choosenWeapon.TYPE;
            for (int i = ListTB.Count - 1; i >= 0; i--)
            {
                if (i >= _weaps.Types.Length) continue;
                // Padding slots beyond the item count are skipped, so their marker is left as it
                // was.
                ListTB[i].SetChoose(_choosenID > -1 && _choosenID == _weaps.Types[i].ID);
            }
        }

        /// <summary>
        /// Gives every slot the off sprite, then the given slot the on sprite. _id must be a valid
        /// slot index.
        /// </summary>
        private void SetWeapon(int _id)
        {
            for (int i = ListTB.Count - 1; i >= 0; i--)
            {
                ListTB[i].Select(false);
            }
            ListTB[_id].Select(true);
        }

        /// <summary>
        /// Wrapper around one item slot's lock, chosen marker, name, frame and base image.
        /// </summary>
        [Serializable]
        public class TypeButton
        {
            private Image locked, have, m_Base, m_Frame;
            private Text txtName;
            private GameObject go;
            private Sprite m_SpriteOn, m_SpriteOff;
            private ScrollAndClick sac;            
            private int id;

            public int ID { get { return id; } }

            /// <summary>
            /// Caches the slot's parts and resets the lock, the chosen marker and the name. The
            /// base image comes from the slot object itself and is used for tap blocking and for
            /// the selected sprite.
            /// </summary>
            public void SetComponents(GameObject _go, Image _locked, Image _have, Text _name, Sprite _spriteOn, Sprite _spriteOff, Image frame)
            {
                go = _go;
                locked = _locked;
                have = _have;
                txtName = _name;
                locked.enabled = false;
                have.enabled = false;
                txtName.text = string.Empty;
                m_SpriteOn = _spriteOn;
                m_SpriteOff = _spriteOff;
                m_Frame = frame;
                m_Base = go.GetComponent<Image>();
            }

            public void SetAction(Action<int> a)
            {
                if (sac == null) GetScrollAndClick();
                sac.OnClick += a;
            }

            public void SetID(int _id)
            {
                if (sac == null) GetScrollAndClick();
                sac.SetID(_id);
                id = _id;
            }

            private void GetScrollAndClick()
            {
                sac = go.GetComponent<ScrollAndClick>();
            }

            public void Remove()
            {
                GameObject.Destroy(go);
            }

            public void SetName(string _name)
            {
                txtName.text = _name;
            }

            /// <summary>
            /// Locking disables taps on the base image and clears the name and chosen marker.
            /// Unlocking only re-enables taps and hides the lock.
            /// </summary>
            public void SetLocked(bool _state)
            {
                locked.enabled = _state;
                m_Base.raycastTarget = !_state;
                if (_state)
                {
                    txtName.text = string.Empty;
                    have.enabled = false;
                }
            }

            public void SetChoose(bool _state)
            {
                have.enabled = _state;
                m_Frame.enabled = _state;
            }

            public void Select(bool _state)
            {
                m_Base.sprite = (_state) ? (m_SpriteOn) : (m_SpriteOff);
            }
        }
    }

    /// <summary>
    /// Item detail window for the shop: preview, stats, name, price, and two buy buttons (index 0
    /// buys the item, index 1 buys ammo).
    /// </summary>
    [Serializable]
    public class ItemWindowNewC
    {
        public GameObject AmmoButtonGO;
        public UIPointerDownUpElements BuyButton;
        public Sprite[] BuyButtonSprites;
        public Text BuyAmmoText, BuyWeaponText;

        public Action<int> callback;
        public ViewModel ViewModl;
        public PropertyItems PropItems;
        public Text NameText, AmmoText;
        public Resizer PriceText, AmmoPrice;

        public void SetProperties(Model item)
        {
            AmmoText.text = item.GetCount();
            PropItems.Set(item.ViewStats());
        }

        public void SetName(string _name)
        {
            NameText.text = _name;
        }

        public void SetPrice(int _value)
        {
            PriceText.Refresh(_value);
        }

        public void Init(Action<int> act)
        {
            callback = act;
            BuyButton.Callback += OnClick;
        }

        /// <summary>
        /// Sets the ammo button's visibility, the weapon button label, and each button's
        /// clickability and sprite. Sprite 0 marks a clickable button and sprite 1 a disabled one.
        /// </summary>
        public void SetButtons(bool weaponAvailable, bool canBuyWeapon, bool ammo, bool unlimited)
        {
            AmmoButtonGO.SetActive(!unlimited);
            // StaticData.RUL selects the Russian labels, otherwise English. The label shows the
            // owned text whenever weaponAvailable is true.
            BuyWeaponText.text = weaponAvailable ? (StaticData.RUL ? "КУПЛЕНО" : "BUYED") : (StaticData.RUL ? "КУПИТЬ ОРУЖИЕ" : "BUY WEAPON");
            // The weapon button is clickable only if the item is not owned and its status lets it be
            // bought. The sprite choice below mirrors the same condition.
            BuyButton.ActiveClickable(0, !weaponAvailable && canBuyWeapon);
            BuyButton.ActiveClickable(1, ammo);

            BuyButton.SetTriggerSprite(0, (!weaponAvailable && canBuyWeapon) ? BuyButtonSprites[0] : BuyButtonSprites[1]);
            BuyButton.SetTriggerSprite(1, ammo ? BuyButtonSprites[0] : BuyButtonSprites[1]);
        }

        public void SetAmmoInfo(int _inCage, int _price)
        {
            BuyAmmoText.text = "+" + _inCage.ToString();
            AmmoPrice.Refresh(_price);
        }

        /// <summary>
        /// Acts on the false notification only. Button 0 reports 0 (buy in the item's own currency)
        /// and any other button reports 2 (ammo).
        /// </summary>
        private void OnClick(int id, bool state)
        {
            if (state) return;
            callback((id == 0) ? (0) : (2));
        }

        /// <summary>
        /// Pooled stat rows cloned from a template next to it and stacked vertically.
        /// </summary>
        [Serializable]
        public class PropertyItems
        {
            [SerializeField]
            private GameObject m_StatsContainerTemplate;

            List<NewPropertyStats> m_Stats = new List<NewPropertyStats>(3);

            /// <summary>
            /// Row i sits at y = m_StartY + m_Offset * i, so rows 0, 1 and 2 sit at -90, -65 and
            /// -40.
            /// </summary>
            float m_StartY = -90f;
            float m_Offset = 25f;

            /// <summary>
            /// Grows or shrinks the row pool to the stat count, then positions and fills every row.
            /// Rows take stats in reverse, so with 3 stats row 0 shows the last stat.
            /// </summary>
            public void Set(Stats[] _stats)
            {
                int len = _stats.Length;
                // An empty array returns early and keeps the rows already shown.
                if (len == 0) return;

                if (len > m_Stats.Count)
                {
                    for (int i = len - m_Stats.Count; i > 0; --i)
                    {
                        GameObject _go = UnityEngine.Object.Instantiate(m_StatsContainerTemplate);
                        // A failed clone, or a clone without the needed components, is skipped, so
                        // the pool can end up smaller than the stat count.
                        if (_go == null) continue;
                        _go.transform.SetParent(m_StatsContainerTemplate.transform.parent, false);
                        NewPropertyStats _nps = new NewPropertyStats();
                        StatsContainer _statsCont = _go.GetComponent<StatsContainer>();
                        RectTransform _rtf = _go.GetComponent<RectTransform>();
                        if (_statsCont == null || _rtf == null) continue;
                        _nps.SetObjects(_rtf, _statsCont.LeftText, _statsCont.RightText, _statsCont.Fill, _statsCont.RedFill, _statsCont.GreenFill);
                        m_Stats.Add(_nps);
                    }
                }

                if (len < m_Stats.Count)
                {
                    for (int i = m_Stats.Count - len; i > 0; --i)
                    {
                        GameObject.Destroy(m_Stats[0].GetGameObject());
                        m_Stats.RemoveAt(0);
                    }
                }

                // The loop uses the pool size, which never exceeds the stat count here, so the
                // reversed index stays within the array.
                len = m_Stats.Count;
                for (int i = 0; i < len; ++i)
                {
                    m_Stats[i].SetTop(m_StartY + m_Offset * i);
                    m_Stats[i].SetStat(_stats[_stats.Length - 1 - i]);
                }
            }

            /// <summary>
            /// One stat row: name and value texts, a fill bar, and the row's RectTransform.
            /// </summary>
            public class NewPropertyStats
            {
                Text m_LeftText, m_RightText;
                Image m_Fill, m_RedFill, m_GreenFill;
                RectTransform m_RTF;

                /// <summary>
                /// The fill objects are turned on but their images are disabled, so nothing shows
                /// until SetStat enables the main fill. The red and green fills stay hidden.
                /// </summary>
                public void SetObjects(RectTransform _rtf, Text _left, Text _right, Image _fill, Image _red, Image _green)
                {
                    m_LeftText = _left; m_RightText = _right; m_Fill = _fill; m_RedFill = _red; m_GreenFill = _green;
                    m_RedFill.gameObject.SetActive(true); m_GreenFill.gameObject.SetActive(true); m_Fill.gameObject.SetActive(true);
                    m_RedFill.enabled = m_GreenFill.enabled = m_Fill.enabled = false;
                    m_LeftText.text = m_RightText.text = string.Empty;
                    m_RTF = _rtf;
                }

                public void SetTop(float _top)
                {
                    Vector2 _pos = m_RTF.anchoredPosition;
                    _pos.y = _top;
                    m_RTF.anchoredPosition = _pos;
                }

                /// <summary>
                /// Shows the row and writes the value both as text and as the bar's fill amount,
                /// which Unity clamps to the range 0 to 1.
                /// </summary>
                public void SetStat(Stats _stat)
                {
                    m_RTF.gameObject.SetActive(true);
                    m_LeftText.text = _stat.Name;
                    m_RightText.text = _stat.Value.ToString();
                    m_Fill.enabled = true;
                    m_Fill.fillAmount = _stat.Value;
                }

                public GameObject GetGameObject()
                {
                    return m_RTF.gameObject;
                }
            }
        }
    }

    [Serializable]
    public class ShopOthersC
    {
        public UIPointerDownUpElements CloseButton;
    }

    /// <summary>
    /// House header with named tabs and an active-tab sprite.
    /// </summary>
    [Serializable]
    public class HouseHeadLine
    {
        public GameObject HeadLinePanel;
        public Text[] Names;
        public UIPointerDownUpElements Buttons;
        public Sprite ActiveSprite, DeactiveSprite;
        private Action<int> callback;



        /// <summary>
        /// Subscribes the tab handler and copies names into labels up to the shorter of the two
        /// arrays.
        /// </summary>
        public void Init(Action<int> call, string[] names)
        {
            Buttons.Callback += OnClickButtons;
            for (int i = 0; i < Names.Length; i++)
            {
                if (i < names.Length) Names[i].text = names[i];
            }
            callback = call;
        }

        private void OnClickButtons(int id, bool status)
        {
            if (status) return;
            if (callback != null) callback(id);
        }

        public void Active(bool status)
        {
            if (HeadLinePanel && HeadLinePanel.activeSelf != status) HeadLinePanel.SetActive(status);
        }

        /// <summary>
        /// Gives every tab the inactive sprite, then the tab at id the active one.
        /// </summary>
        public void Set(int id)
        {
            Buttons.SetAllTriggerSprite(DeactiveSprite);
            Buttons.SetTriggerSprite(id, ActiveSprite);
        }
    }

    /// <summary>
    /// House use button: a message text plus one trigger that is clickable or disabled.
    /// </summary>
    [Serializable]
    public class HouseButtons
    {
        public Text Message;
        public UIPointerDownUpElements ButtonTrigger;
        public Sprite ActiveSprite, DeactiveSprite;
        private Action callback;



        public void Init(Action call)
        {
            callback = call;
            if (ButtonTrigger) ButtonTrigger.Callback += OnClickButtonTrigger;
        }

        private void OnClickButtonTrigger(int id, bool status)
        {
            if (status) return;
            if (callback != null) callback();
        }

        /// <summary>
        /// Each part is updated only when assigned. active sets both the sprite and clickability of
        /// trigger 0.
        /// </summary>
        public void Set(string str, bool active)
        {
            if (Message) Message.text = str;
            if (ButtonTrigger)
            {
                ButtonTrigger.SetTriggerSprite(0, active ? ActiveSprite : DeactiveSprite);
                ButtonTrigger.ActiveClickable(0, active);
            }
        }

        public void Active(bool status)
        {
            if (ButtonTrigger) ButtonTrigger.ShowVisual(0, status);
            if (Message) Message.enabled = status;
        }
    }

    /// <summary>
    /// Renders item models into a shared render texture and caches one spawned object per Model.
    /// Cached objects are released after a random delay when the window closes.
    /// </summary>
    [System.Serializable]
    public class ViewModel
    {
        public RawImage Img;
        public int SizeRT = 256;

        /// <summary>
        /// cacheCount is only the dictionary's starting capacity, not a limit on cached models.
        /// </summary>
        private const int cacheCount = 20;
        private const float beginDestroy = 5f;
        private const float endDestroy = 15f;

        private RenderTexture rt;
        /// <summary>
        /// Maps each Model instance to its spawned preview object; entries stay until the panel is
        /// destroyed.
        /// </summary>
        private Dictionary<Model, GameObject> models = new Dictionary<Model, GameObject>(cacheCount);
        private GameObject lastGO;

        /// <summary>
        /// Reuses the camera's render texture if one exists. Otherwise it creates a square one,
        /// SizeRT on each side, with a 24-bit depth buffer and anti-aliasing off. It then shows it
        /// in Img.
        /// </summary>
        public void Init()
        {
            RenderTexture _rt = CameraViewModel.I.RenderTexture;
            if (_rt == null)
            {
                CameraViewModel.I.SetRenderTexture(SizeRT, SizeRT, 24, RenderTextureFormat.ARGB32, RenderTextureReadWrite.Default);
                _rt = CameraViewModel.I.RenderTexture;
                _rt.antiAliasing = 1;
            }
            Img.texture = (Texture)_rt;
        }

        /// <summary>
        /// A null model changes nothing. A known model reuses its cached object, spawning a new one
        /// if Unity has destroyed it. The previous object is hidden, and the new one is handed to
        /// the preview camera.
        /// </summary>
        public void Set(Model item)
        {
            if (item == null) return;

            GameObject modelGO;
            // A destroyed Unity object compares equal to null, so an entry whose object was
            // released by DeferredClear is refilled here.
            if (models.TryGetValue(item, out modelGO))
            {
                if (modelGO == null)
                {
                    modelGO = item.GetObject();
                    models[item] = modelGO;
                }
            }
            else
            {
                modelGO = item.GetObject();
                models.Add(item, modelGO);
            }
            // Hiding the previous object keeps only the current model in front of the camera.
            if (lastGO != null) lastGO.SetActive(false);
            lastGO = modelGO;
            CameraViewModel.I.NewModeSet(modelGO);
        }

        /// <summary>
        /// Schedules every cached object for destruction after a random delay of 5 to 15 seconds.
        /// The entries stay in the dictionary so that Set can detect the destroyed objects.
        /// </summary>
        private void DeferredClear()
        {
            if (models.Count == 0) return;

            foreach (var model in models.Values)
            {
                // The random delay spreads the destroy calls out over that window.
                DeferredReleaseObjects.I.DeferredDestroy(model, UnityEngine.Random.Range(beginDestroy, endDestroy));
            }
        }

        /// <summary>
        /// Cancels pending destruction for every cached object and shows the last model again. With
        /// an empty cache it does nothing, and the last model is not reactivated.
        /// </summary>
        private void StopClear()
        {
            if (models.Count == 0) return;

            if (lastGO != null) lastGO.SetActive(true);
            foreach (var model in models.Values)
            {
                DeferredReleaseObjects.I.StopDestroy(model);
            }
        }

        public void Clear()
        {
            if (lastGO != null) lastGO.SetActive(false);
            DeferredClear();
        }

        /// <summary>
        /// Activates or deactivates the camera's preview mode when the camera exists. Turning on
        /// cancels pending releases; turning off hides the model and schedules them.
        /// </summary>
        public void Active(bool state)
        {
            if (CameraViewModel.Can) CameraViewModel.I.NewModeActive(state);
            if (state)
            {
                StopClear();
            }
            else
            {
                Clear();
            }
        }
    }
}
