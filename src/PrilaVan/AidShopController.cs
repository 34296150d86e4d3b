/*
 * Runs the aid kit and armor shop as a singleton. Opening it builds the item rows once, refreshes
 * which rows look active and affordable, hides the game panel and joystick, and blurs the camera.
 * The UI reports clicks as name hashes, and OnClick matches each hash to an action from
 * InitActions and a cost from m_Elements. It then runs the action, deducts money and raises the
 * buy events. Both sides hash with string.GetHashCode, so element names must equal the keys built
 * in InitActions.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;

namespace PrilaVan
{
    public class AidShopController : MonoSingleton<AidShopController>, IBuildingInteractive
    {
        public enum TypeEvent
        {
            None,
            Open,
            Exit,
            Buy
        }

        /// <summary>
        /// A single instance is reused. Clear resets Pack, Power and ID after each dispatch, but
        /// Event keeps its last value.
        /// </summary>
        public class Args
        {
            public TypeEvent Event;            
            public string ID;

            public TypePackage Pack = TypePackage.None;
            public int Power = -1;

            public Args() { }

            public void Clear()
            {
                Pack = TypePackage.None; Power = -1; ID = null;
            }
        }
        public static event Action<Args> MainEvents = null;
        /// <summary>
        /// Clearing runs even with no listeners, so purchase data set by CallBuyEvent never carries
        /// over to a later event.
        /// </summary>
        private void CallMainEvents(TypeEvent _event)
        {
            if(MainEvents != null)
            {
                m_Args.Event = _event;
                m_Args.ID = m_ZoneID;
                MainEvents.Invoke(m_Args);
            }
            m_Args.Clear();
        }
      
        [SerializeField]
        private UIAidShop m_UI = default(UIAidShop);
        [SerializeField]
        private AidElementInfoInspector[] m_Elements = default;

        private bool m_Init;
        private string m_ZoneID;
        private Args m_Args = new Args();

        /// <summary>
        /// Keys are the name hashes of AID1 to AID3 and ARMOR1 to ARMOR3. Each value pairs a buy
        /// method with the power passed to it.
        /// </summary>
        private Dictionary<int, AidShopActionAndParameters> m_ClickActions = new Dictionary<int, AidShopActionAndParameters>();


        public static event Action<TypePackage, int> OnBuyPackage = null;

        public Sprite Icon
        {
            get { return MonoSingleton<SpriteData>.I.Health; }
        }

        public string WelcomeMessage { get; set; }

        public void SetID(string id) { m_ZoneID = id; }

        public void ShowShop(int id)
        {
            if (!m_Init)
            {
                InitElements();
            }
            CheckElementsOnActive();
            MonoSingleton<UIGamePanel>.I.gameObject.SetActive(false);
            CameraUtillity.MainBlur(true);
            MobileJoystickHelper.Hide();
            m_UI.Active(true);
        }

        /// <summary>
        /// Changes only the stored flag. The UI follows on the next CheckElementsOnActive, which
        /// runs on ShowShop and after each matched click.
        /// </summary>
        public void SetActiveElement(int hash, bool state)
        {
            for (int i = 0; i < m_Elements.Length; i++)
            {
                if (m_Elements[i].NameHash == hash)
                {
                    m_Elements[i].Active = state;
                    break;
                }
            }
        }

        /// <summary>
        /// id is an index into m_Elements, not a name hash; header and description are picked by
        /// StaticData.RUL at call time.
        /// </summary>
        public AidElementInfo GetElement(int id)
        {
            return new AidElementInfo(m_Elements[id].NameHash,
                m_Elements[id].Icon,
                m_Elements[id].Cost,
                StaticData.RUL ? m_Elements[id].RuHeader : m_Elements[id].EnHeader,
                StaticData.RUL ? m_Elements[id].RuDescription : m_Elements[id].EnDescription);
        }

        [ContextMenu("TEST TUTOR")]
        public void ShowTutorial()
        {
            ShowShop(0);
            m_UI.ShowTutor(OnClickInTutor);
        }

        /// <summary>
        /// Buys AID1 through the normal click path, so the cost is charged when affordable, then
        /// closes the shop.
        /// </summary>
        private void OnClickInTutor()
        {
            OnClick("AID1".GetHashCode());
            HideShop();
        }

        /// <summary>
        /// NameHash is filled here from Name. An element whose Name matches no key in
        /// m_ClickActions is listed, but its clicks are ignored.
        /// </summary>
        private void InitElements()
        {
            m_Init = true;
            for (int i = 0; i < m_Elements.Length; i++)
            {
                m_Elements[i].NameHash = m_Elements[i].Name.GetHashCode();

                m_UI.AddElement(new AidElementInfo(
                    m_Elements[i].NameHash,
                    m_Elements[i].Icon,
                    m_Elements[i].Cost,
                    StaticData.RUL ? m_Elements[i].RuHeader : m_Elements[i].EnHeader,
                    StaticData.RUL ? m_Elements[i].RuDescription : m_Elements[i].EnDescription));
            }
        }

        private void HideShop()
        {
            MonoSingleton<UIGamePanel>.I.gameObject.SetActive(true);
            CameraUtillity.MainBlur(false);
            MobileJoystickHelper.Show();
            m_UI.Active(false);
            SetID(null);
        }

        /// <summary>
        /// Wires the UI's element-click and close callbacks and the click actions, and picks the
        /// welcome text once for the current language.
        /// </summary>
        protected override void OnAwake()
        {
            m_UI.InitActions(OnClick, HideShop);
            InitActions();
            WelcomeMessage = StaticData.RUL ? "ВЫ ХОТИТЕ ЗАЙТИ В МАГАЗИН АПТЕЧЕК И БРОНИ?" :
                "DO YOU WANT TO GO INSIDE THE AIDKIT AND ARMOR SHOP?";            
        }

        private void FORTEST()
        {
            for (int i = 0; i < m_Elements.Length; i++)
            {
                m_Elements[i].Cost = 0;
            }
        }

        private void Start()
        {
            MonoSingleton<ControllerEnterToBuilding>.I.RegistryController(ObjectType.AID_SHOP, this);
        }

        /// <summary>
        /// Dictionary.Add throws on a repeated key, so this must run only once per instance.
        /// </summary>
        private void InitActions()
        {
            for (int i = 1; i <= 3; i++)
            {
                m_ClickActions.Add(("AID" + i.ToString()).GetHashCode(), new AidShopActionAndParameters(BuyAid, i));
                m_ClickActions.Add(("ARMOR" + i.ToString()).GetHashCode(), new AidShopActionAndParameters(BuyArmor, i));
            }
        }

        /// <summary>
        /// An unknown hash or a cost of -1 returns without refreshing. Example: cost 50 with 40
        /// money buys nothing but still refreshes the buttons; with 60 money the action runs and 10
        /// remains.
        /// </summary>
        private void OnClick(int hash)
        {
            if (m_ClickActions.TryGetValue(hash, out AidShopActionAndParameters value))
            {
                int cost = GetCost(hash);
                if(cost < 0)
                {
                    return;
                }                
                if (cost <= Money)
                {
                    // The action, and so the buy events, run before the cost is deducted, so
                    // listeners still see the old balance.
                    value.Action(value.Parameter1);
                    Money -= cost;
                }
                CheckElementsOnActive();
            }
        }

        private int Money
        {
            get { return MonoSingleton<PlayerController>.I.ControlCurrency.Money; }
            set { MonoSingleton<PlayerController>.I.ControlCurrency.Money = value; }
        }

        /// <summary>
        /// A button is clickable only when its element is active and affordable; money 30 with cost
        /// 30 qualifies. SetClickableButton runs after SetActiveElement and sets the final
        /// clickable state.
        /// </summary>
        private void CheckElementsOnActive()
        {
            int money = Money;
            for (int i = 0; i < m_Elements.Length; i++)
            {         
                m_UI.SetActiveElement(m_Elements[i].NameHash, m_Elements[i].Active);
                m_UI.SetClickableButton(m_Elements[i].NameHash, money >= m_Elements[i].Cost && m_Elements[i].Active);
            }
        }

        private void CallBuyEvent(TypePackage pack, int power)
        {
            m_Args.Pack = pack;
            m_Args.Power = power;
            CallMainEvents(TypeEvent.Buy);
            OnBuyPackage?.Invoke(pack, power);
        }          

        /// <summary>
        /// Only power 1 adds an aid kit package; every power raises the buy events.
        /// </summary>
        private void BuyAid(int power)
        {  
            if(power == 1)
                MonoSingleton<PackagesControl>.I.AddPackage(TypePackage.AidKit, 1);
            CallBuyEvent(TypePackage.AidKit, power);
        }

        private void BuyArmor(int power)
        {
            if (power == 1)
                MonoSingleton<PackagesControl>.I.AddPackage(TypePackage.ArmorKit, 1);
            CallBuyEvent(TypePackage.ArmorKit, power);
        }

        /// <summary>
        /// Returns -1 when no element has this hash, which OnClick treats as not for sale.
        /// </summary>
        private int GetCost(int hash)
        {
            for (int i = 0; i < m_Elements.Length; i++)
            {
                if (m_Elements[i].NameHash == hash)
                {
                    return m_Elements[i].Cost;
                }
            }
            return -1;
        }

        public void ActiveByID(int ID)
        {
            ShowShop(ID);
        }
    }
}
