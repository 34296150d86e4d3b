/*
 * Keeps one IBuildingInteractive per ObjectType and opens it either at once or after a yes/no
 * dialog. Buildings register themselves through RegistryController. EnterToInteractive fills one
 * shared dialog parameter object and hands it to ManagerUserMessages. Its accept handler runs the
 * callback, passes the string ID to the matching shop and activates the building.
 */
using System.Collections.Generic;
using UnityEngine;
using UserMessages;


public class ControllerEnterToBuilding : MonoSingleton<ControllerEnterToBuilding>
{
    /// <summary>
    /// Keyed by the ObjectType cast to int; only the first controller registered for a type is
    /// kept.
    /// </summary>
    private Dictionary<int, IBuildingInteractive> Controllers;
    private UserDialogMessageParams               enterParams;

    
    protected override void OnAwake()
    {
        Controllers = new Dictionary<int, IBuildingInteractive>(7);
    }

    private void Start()
    {
        // Built in Start, so EnterToInteractive needs Start to have run first; button labels
        // follow StaticData.RUL.
        enterParams = new UserDialogMessageParams()
        {
            UIParams = new UserMessageUIParams()
            {
                accept = StaticData.RUL?"Да":"Yes",
                cancel = StaticData.RUL?"Нет":"No",
                isAccept=true
            }
        };
    }

    public void EnterToInteractiveImmediate( ObjectType type, int id,string sID)
    {
        IBuildingInteractive cntrl;
        if (Controllers.TryGetValue((int)type, out cntrl))
        {
            CheckKostyl(type, sID);
            cntrl.ActiveByID(id);
        }

    }

    /// <summary>
    /// Only the aid shop and the weapon shop take the string ID. It is set before ActiveByID, so
    /// activation already sees it.
    /// </summary>
    void CheckKostyl(ObjectType m_ShopType,string zone)
    {
        if (m_ShopType == ObjectType.AID_SHOP)
            PrilaVan.AidShopController.I.SetID(zone);
        else if (m_ShopType == ObjectType.WEAPON_SHOP)
            ShopWeapon.SetID(zone);
    }

   public void EnterToInteractive(ObjectType type, int id, string sID, System.Action callback = null)
    {
        IBuildingInteractive act;
        if (Controllers.TryGetValue((int) type, out act))
        {
            // The same enterParams object is reused, so each call overwrites the text, icon and
            // OnAccept of the previous call. An unregistered type shows no dialog.
            enterParams.UIParams.main       = act.WelcomeMessage;
            enterParams.UIParams.mainSprite = act.Icon;
            enterParams.OnAccept            = () =>
            {
                // The callback runs before the shop ID is set and before the building is
                // activated.
                if(callback != null)
                    callback();
                CheckKostyl(type, sID);
                act.ActiveByID(id);
            };
            ManagerUserMessages.SetMessage(enterParams);
        }
    }

    public void RegistryController( ObjectType type, IBuildingInteractive cntrl)
    {
        int key = (int)type;

        if (!Controllers.ContainsKey(key))
            Controllers.Add(key, cntrl);
    }

    public IBuildingInteractive GetObject(ObjectType type)
    {
        IBuildingInteractive res = null;
        Controllers.TryGetValue((int)type, out res);
        return res;
    }

    private void InitTranslations()
    {
    }
}
