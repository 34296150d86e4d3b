/*
 * Runs the house screen, which has three sections: weapons, clothes and vehicles. Each section is
 * a component added at start that acts both as house element and as selector. Start registers the
 * house with ControllerEnterToBuilding, so entering a house calls ActiveByID with a section index.
 * That shows the requested section if it is available, otherwise the first available one in list
 * order. Garage events feed vehicles into the vehicle section, and its Change event refreshes the
 * open screen.
 */
using UnityEngine;
using System.Collections.Generic;

namespace House
{
public class ControllerHouse : MonoBehaviour, IBuildingInteractive
{
    private const int DefaultActiveElement = 0;

	public static ControllerHouse I;

    private UIShopAndHouse UI;
    public string WelcomeMessage { get; set; }

    [System.NonSerialized]
    public ControllerHouseWeapons Weapons;
    [System.NonSerialized]
    public ControllerHouseClothes Clothes;
    [System.NonSerialized]
    public ControllerHouseVehicle Vehicles;

     /// <summary>
     /// Order is Weapons, Clothes, Vehicles. The index is the ID used by ActiveByID and
     /// OnClickSection and matches the order of the header names.
     /// </summary>
     List<HouseInterfaces> elems;


    public Sprite Icon { get { return SpriteData.I.House; } }

    /// <summary>
    /// Searches from the end and returns the first element of the type, or null if none matches.
    /// </summary>
    public IHouseElement GetHouseElement(HouseElementType type)
    {
        int count = elems.Count;
        for (int i = count - 1; i >= 0; i--)
        {
            if (elems[i].HouseElem.GetHouseType() == type)
                return elems[i].HouseElem;
        }
        return null;
    }

    public ISelectionCategoryItems GetSelectionCategoryItems(HouseElementType type)
    {
        int count = elems.Count;
        for (int i = count - 1; i >= 0; i--)
        {
            if (elems[i].HouseElem.GetHouseType() == type)
                return elems[i].Selector;
        }
        return null;
    }

    private void Init()
    {
        // UIPausePanel, ControllerEnterToBuilding and GarageController instances must exist by the
        // time Start runs.
        UI = MonoSingleton<UIPausePanel>.I.ShopAndHouse;

        WelcomeMessage   = StaticData.RUL?"ВЫ ХОТИТЕ ЗАЙТИ В ДОМ?":"DO YOU WANT TO GO INSIDE THE HOUSE?";

        Weapons = this.gameObject.AddComponent<ControllerHouseWeapons>();
        Clothes = this.gameObject.AddComponent<ControllerHouseClothes>();
        Vehicles = this.gameObject.AddComponent<ControllerHouseVehicle>();

        Vehicles.Change += OnChangeHouseElement;

        elems = new List<HouseInterfaces>(3)
        {
            new HouseInterfaces(Weapons,Weapons),
            new HouseInterfaces(Clothes,Clothes), 
            new HouseInterfaces(Vehicles,Vehicles)
        };
        MonoSingleton<ControllerEnterToBuilding>.I.RegistryController(ObjectType.HOUSE,this);
        UI.HouseHead.Init(OnClickSection, new[] { Weapons.Name, Clothes.Name, Vehicles.Name });
        GarageController.I.VehicleActionWithGarage += OnVehicleActionInGarage;
        GarageController.I.OutFromGarageOnVehicle += OnOutFromGarage;
    }

    private void OnOutFromGarage()
    {
        UI.Active(false);
    }

    /// <summary>
    /// status true puts the vehicle into the given slot; false empties that slot.
    /// </summary>
    private void OnVehicleActionInGarage(IdentifierClass ID, int slot, bool status)
    {
        if(status)
            Vehicles.AddItem(ID, slot);
        else
            Vehicles.RemoveItem(slot);
    }

    /// <summary>
    /// Ignored while the screen is closed. If the changed section is no longer available, the first
    /// available one is shown; if none is, the screen keeps its content.
    /// </summary>
    private void OnChangeHouseElement(IHouseElement _elem)
    {
        if(!UI.IsActive)
            return;

        if (_elem.IsAvailable)
        {
            UI.SetHouse(GetSelectionCategoryItems(_elem.GetHouseType()), _elem);
        }
        else
        {
            int count = elems.Count;
            for (int i = 0; i < count; i++)
            {
                if (elems[i].HouseElem.IsAvailable)
                {
                    UI.SetHouse(elems[i].Selector, elems[i].HouseElem);
                    break;
                }
            }
        }
        
    }

    /// <summary>
    /// Out-of-range IDs do nothing. Example: ID 2 with no vehicles shows the weapons section if it
    /// is available, otherwise clothes; with nothing available, nothing is set.
    /// </summary>
    public void ActiveByID(int ID)
    {
        int count = elems.Count;
        if(ID < 0 || ID >= count)
            return;
        // What was bought since the last visit is listed anew.
        Weapons.CheckSlots();
        Clothes.CheckSlots();


        if (elems[ID].HouseElem.IsAvailable)
        {
            UI.SetHouse(elems[ID].Selector, elems[ID].HouseElem);
        }
        else
        {
            for (int i = 0; i < elems.Count; i++)
            {
                if (elems[i].HouseElem.IsAvailable)
                {
                    UI.SetHouse(elems[i].Selector, elems[i].HouseElem);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// A click on an unavailable section is ignored, without the fallback that ActiveByID uses.
    /// </summary>
    private void OnClickSection(int id)
    {
        if(id < 0 || id >= elems.Count)
            return;

        if (elems[id].HouseElem.IsAvailable)
        {
            UI.SetHouse(elems[id].Selector, elems[id].HouseElem);
        }
    }
	/// <summary>
	/// A duplicate removes only this component; the first instance stays in I.
	/// </summary>
	void Awake() {
		if( ControllerHouse.I != null )
			Destroy( this );
		else
			ControllerHouse.I = this;
	}
	// Use this for initialization
	void Start () {
        Init();
	}

    /// <summary>
    /// Pairs the two interfaces of one section; Init passes the same object as both.
    /// </summary>
    private class HouseInterfaces
    {
        public IHouseElement HouseElem;
        public ISelectionCategoryItems Selector;

        public HouseInterfaces(IHouseElement h, ISelectionCategoryItems s)
        {
            HouseElem = h;
            Selector = s;
        }
    }
}
}
