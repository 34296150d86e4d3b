/*
 * Watches the player's health, armor, ammo, police stars and vehicle damage, and when a threshold
 * is crossed shows a matching offer, usually a rewarded ad that restores what ran low. Start runs
 * Init, which builds each offer's hint and dialog forms and stores them per offer type in
 * m_OffersDict. Gameplay events then go through the timed ShowOffer, which picks the Review or Ad
 * variant and calls the lookup overload. That overload hides earlier offers and fills the shared
 * m_OfferArgs. An accept or cancel goes through OfferCallback and EventSendMessage, which raise
 * ShowOfferEvent for analytics, then grant the reward if the ad reports Finish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UserMessages;

public class ControllerOfferEvents : MonoBehaviour
{
	/// <summary>
	/// One registered offer type: the variants it can show and a per-type Block flag that ShowOffer
	/// checks before the global m_Block.
	/// </summary>
	private class OfferInfo
	{
		public int Key;

		public OfferControl[] Offers;

		public bool Block;
	}

	/// <summary>
	/// Describes the offer currently on screen and, once answered, is passed to ShowOfferEvent;
	/// State takes the Accept or Cancel constant.
	/// </summary>
	public class OfferArgs
	{
		public const int Accept = 1;

		public const int Cancel = 0;

		public TypeOffer Type;

		public ShowTypeOffer ShowType;

		public TypeUserMessage MessageType;

		public string Event;

		public string Description;

		public int State;

		public void Set(TypeOffer type, ShowTypeOffer showType, TypeUserMessage messageType)
		{
			Type = type;
			ShowType = showType;
			MessageType = messageType;
		}
	}

	/// <summary>
	/// Mirrors the OfferArgs constants, so casting State to it prints Cancel or Accept in the
	/// analytics string.
	/// </summary>
	private enum OfferState
	{
		Cancel = 0,
		Accept = 1
	}

	[SerializeField]
	private UIUserDialogMessage UIUserHintMessagePanel;

	private bool m_Block;

	[SerializeField]
	private int CountAmmoForExtraHelp;

	[SerializeField]
	private Period m_TimeBetweenOffers;

	/// <summary>
	/// Per-session count of how often a Review offer was cancelled, keyed by the TypeOffer int
	/// value. It is static, so it survives a new instance but is not saved between runs.
	/// </summary>
	private static Dictionary<int, int> countShowOffers;

	[SerializeField]
	private int countReviewForRepairTank = 1;

	[SerializeField]
	private int ProcentHPForExtraHelp = 30;

	[SerializeField]
	private int ProcentArmorForExtraHelp = 30;

	[SerializeField]
	private float periodHP = 30f;

	[SerializeField]
	private float periodArmor = 30f;

	[SerializeField]
	private float periodAmmo = 30f;

	[SerializeField]
	private float periodRepair = 30f;

	[SerializeField]
	private float periodPoliceStar = 30f;

	[SerializeField]
	private float periodHpAndAmmo = 30f;

	[SerializeField]
	private float periodGetTank = 30f;

	[SerializeField]
	[Tooltip("Пока не используется со здоровьем")]
	private TypeUserMessage m_MsgTypeChangeHealth;

	[SerializeField]
	private TypeUserMessage m_MsgTypeChangeArmor;

	[SerializeField]
	private TypeUserMessage m_MsgTypeChangeAmmo;

	[SerializeField]
	private TypeUserMessage m_MsgTypeChangeHealthAndAmmo;

	[SerializeField]
	private float m_TimeViewHint = 15f;

	/// <summary>
	/// Offers shown since the last reset, so the next shown offer can hide their messages first.
	/// </summary>
	private List<OfferControl> m_LastActiveOffers = new List<OfferControl>(10);

	private Dictionary<int, OfferInfo> m_OffersDict = new Dictionary<int, OfferInfo>(10);

	/// <summary>
	/// One reused instance: it holds only the latest shown offer, and its Type is reset to None
	/// once that offer is answered.
	/// </summary>
	private OfferArgs m_OfferArgs = new OfferArgs();

	private System.Action ActionHint;

	private int id_ActionHint;

	/// <summary>
	/// Singleton instance set in Awake; the static helpers do nothing while it is missing.
	/// </summary>
	public static ControllerOfferEvents I;

	/// <summary>
	/// The weapon that was empty when the ammo offer fired, stored so the reward refills that
	/// weapon even if the player switches.
	/// </summary>
	private WeaponsKinds idWeaponFromAmmo;

	private Coroutine m_CoroutinePoliceStars;

	private bool m_StartWaitPoliceStars;

	private GroundVehicle curVeh;

	private Coroutine m_CoroutineRepairVeh;

	private bool m_StartWaitRepair;

	private static StringBuilder sb = new StringBuilder(100);

	/// <summary>
	/// Editor context-menu test that requests the armor offer through the timed path.
	/// </summary>
	[ContextMenu("FFFF")]
	private void FFFF()
	{
		ShowOffer(TypeOffer.FillArmor);
	}

	public event Action<TypeUserMessage> ShowMessage;

	/// <summary>
	/// Shared ShowMessage handler for every offer form. Hint messages first get a timer for their
	/// ShowTime that runs ActionHint to close them; this relies on every Hint-type params being
	/// UserHintMessageControllerParams.
	/// </summary>
	private void DefaultSettingMessage(DefaultUserMessageParams messageParams)
	{
		if (messageParams.TypeMessage == TypeUserMessage.Hint)
		{
			id_ActionHint = TimerController.StaticAddTimer(((UserHintMessageControllerParams)messageParams).ShowTime, ActionHint, true);
		}
		ManagerUserMessages.SetMessage(messageParams);
		Show(messageParams.TypeMessage);
	}

	private void Show(TypeUserMessage typeMessage)
	{
		if (this.ShowMessage != null)
		{
			this.ShowMessage(typeMessage);
		}
	}

	private void HideAll()
	{
		ManagerUserMessages.HideAll();
	}

	private void InitShowMessage()
	{
	}

	public void ChangeTypeMessage(TypeOffer type, TypeUserMessage typeMessage, ShowTypeOffer showType = ShowTypeOffer.Ad)
	{
	}

	/// <summary>
	/// Hides each tracked message from the end of the list, then forgets them all.
	/// </summary>
	private void AllDeactiveLastOffers()
	{
		for (int i = m_LastActiveOffers.Count - 1; i >= 0; i--)
		{
			ManagerUserMessages.Hide(m_LastActiveOffers[i].MessageType);
		}
		m_LastActiveOffers.Clear();
	}

	/// <summary>
	/// Drops tracked offers of one message type without hiding them; callers use it after that
	/// message is already closed or answered.
	/// </summary>
	private void DeactiveLastOffers(TypeUserMessage typeMessage)
	{
		for (int i = m_LastActiveOffers.Count - 1; i >= 0; i--)
		{
			if (m_LastActiveOffers[i].MessageType == typeMessage)
			{
				m_LastActiveOffers.RemoveAt(i);
			}
		}
	}

	/// <summary>
	/// Blocks or unblocks one offer type. It has no effect on types not yet registered, and
	/// Register replaces the OfferInfo, which resets Block to false.
	/// </summary>
	public void SetConcreteBlock(TypeOffer type, bool state = true)
	{
		OfferInfo value;
		if (m_OffersDict.TryGetValue((int)type, out value))
		{
			value.Block = state;
		}
	}

	/// <summary>
	/// Looks up the type's variants and acts on the first whose ShowType matches, returning its
	/// Show result without trying later matches. Unknown types, a global block or a per-type block
	/// return false.
	/// </summary>
	public bool ShowOffer(TypeOffer type, ShowTypeOffer showType, bool force = false)
	{
		if (m_Block)
		{
			return false;
		}
		OfferInfo value;
		if (m_OffersDict.TryGetValue((int)type, out value))
		{
			if (value.Block)
			{
				return false;
			}
			foreach (OfferControl offer in value.Offers)
			{
				if (offer.ShowType != showType)
				{
					continue;
				}
				// Earlier offers are hidden only when this one will really appear, so a refused
				// offer leaves the current message on screen.
				bool canShow = force || offer.CanShow;
				if (canShow)
				{
					AllDeactiveLastOffers();
				}
				bool shown = offer.Show(force);
				if (shown)
				{
					m_OfferArgs.Set(type, showType, offer.MessageType);
					m_OfferArgs.Event = offer.Event;
					m_OfferArgs.Description = offer.Description;
					m_LastActiveOffers.Add(offer);
					// Each shown offer restarts the common cooldown checked by the timed overload.
					m_TimeBetweenOffers.Start();
				}
				return shown;
			}
		}
		return false;
	}

	/// <summary>
	/// Timed entry point used by gameplay events. forceOffer implies ignoring the cooldown and
	/// always uses the Ad variant. Otherwise Review is tried when CheckRulesForReview allows it,
	/// and Ad is the fallback if Review fails to show.
	/// </summary>
	public void ShowOffer(TypeOffer type, bool ignoreCommonTimer = false, bool forceOffer = false)
	{
		if (m_Block)
		{
			return;
		}
		if (forceOffer)
		{
			ignoreCommonTimer = true;
		}
		if (ignoreCommonTimer || m_TimeBetweenOffers.CheckEnd())
		{
			ShowTypeOffer showTypeOffer = ShowTypeOffer.Ad;
			if (!forceOffer)
			{
				int countShowOfferByReview = GetCountShowOfferByReview(type);
				if (CheckRulesForReview(type, countShowOfferByReview))
				{
					showTypeOffer = ShowTypeOffer.Review;
				}
			}
			if (!ShowOffer(type, showTypeOffer, forceOffer) && showTypeOffer != ShowTypeOffer.Ad)
			{
				showTypeOffer = ShowTypeOffer.Ad;
				ShowOffer(type, showTypeOffer, forceOffer);
			}
		}
	}

	/// <summary>
	/// Reports the answer to the pending offer once. After the event, Type becomes None, so a
	/// second accept or cancel for the same offer is ignored, and so is a Status of -1.
	/// </summary>
	private void EventSendMessage(int Status)
	{
		if (Status != -1 && m_OfferArgs.Type != TypeOffer.None)
		{
			m_OfferArgs.State = Status;
			if (this.ShowOfferEvent != null)
			{
				this.ShowOfferEvent(m_OfferArgs);
			}
			m_OfferArgs.Type = TypeOffer.None;
			DeactiveLastOffers(m_OfferArgs.MessageType);
		}
	}

	/// <summary>
	/// Only RepairTank can switch to the Review variant; every other type stays on Ad.
	/// </summary>
	private bool CheckRulesForReview(TypeOffer type, int count)
	{
		if (type == TypeOffer.RepairTank)
		{
			int offerByReview = GetOfferByReview(type.ToString());
			return RulesTank(count, offerByReview);
		}
		return false;
	}

	/// <summary>
	/// With countReviewForRepairTank at 1: the first time, count 0 and used 0 give true. After one
	/// cancel, count 1 gives false for the rest of the session. After one accept, the saved flag 1
	/// gives false on later runs too.
	/// </summary>
	private bool RulesTank(int count, int used)
	{
		return count < countReviewForRepairTank && used < 1;
	}

	private void SetCountShowOfferByReview(TypeOffer type, int value)
	{
		countShowOffers[(int)type] = value;
	}

	/// <summary>
	/// Uses the indexer, so the type's int value must be one of the keys 0 to n-1 that Init added;
	/// any other value throws KeyNotFoundException.
	/// </summary>
	private int GetCountShowOfferByReview(TypeOffer type)
	{
		return countShowOffers[(int)type];
	}

	private void IncrementCountShowOfferByReview(TypeOffer type)
	{
		Dictionary<int, int> counts = countShowOffers;
		int key = (int)type;
		counts[key] = counts[key] + 1;
	}

	/// <summary>
	/// Saved in PlayerPrefs under the prefix plus the type name, so a Review that was accepted
	/// stays recorded between runs.
	/// </summary>
	private void SetOfferByReview(string key, int value)
	{
		PlayerPrefs.SetInt("OfferByReview" + key, value);
	}

	private int GetOfferByReview(string key, int defaultValue = 0)
	{
		return PlayerPrefs.GetInt("OfferByReview" + key, defaultValue);
	}

	/// <summary>
	/// The first instance becomes I. A later one destroys only this component and leaves its
	/// GameObject.
	/// </summary>
	private void Awake()
	{
		if (I == null)
		{
			I = this;
		}
		else
		{
			UnityEngine.Object.Destroy(this);
		}
	}

	/// <summary>
	/// Init must run before the death hooks; it also subscribes OnShowOffer, which sends analytics
	/// for each answered offer.
	/// </summary>
	private void Start()
	{
		Init();
		MonoSingleton<PlayerController>.I.PlayerTarget.LifeControl.EmptyDeath += OnDeath;
		MonoSingleton<PlayerController>.I.PlayerTarget.LifeControl.EmptyResurrection += OnRessurection;
		ShowOfferEvent += OnShowOffer;
	}

	/// <summary>
	/// Stops and clears a stored coroutine, so the matching wait flag can be reset without leaving
	/// a running timer.
	/// </summary>
	private void StopCoroutine(ref Coroutine cor)
	{
		if (cor != null)
		{
			StopCoroutine(cor);
			cor = null;
		}
	}

	/// <summary>
	/// Death blocks all offers until resurrection clears the flag again.
	/// </summary>
	private void OnDeath()
	{
		m_Block = true;
	}

	private void OnRessurection()
	{
		m_Block = false;
	}

	private void OnButtonsStatus(TypeButton status)
	{
		switch (status)
		{
		case TypeButton.Accept:
		{
			break;
		}
		case TypeButton.Cancel:
		case TypeButton.Exit:
			break;
		}
	}

	/// <summary>
	/// By default also hides every user message, so blocking clears what is on screen.
	/// </summary>
	public static void Static_SetBlock(bool state, bool deactiveAllCurrent = true)
	{
		if (Can)
		{
			I.SetBlock(state, deactiveAllCurrent);
		}
	}

	public static bool IsBlock
	{
		get
		{
			return Can && I.m_Block;
		}
	}

	private void SetBlock(bool state, bool deactiveAllCurrent)
	{
		m_Block = state;
		if (deactiveAllCurrent)
		{
			HideAll();
		}
	}

	/// <summary>
	/// Uses Unity's overloaded null checks, so a destroyed instance counts as absent.
	/// </summary>
	public static bool Can
	{
		get
		{
			return I != null && I.gameObject != null;
		}
	}

	public static void StaticRegister(int key, OfferControl[] offers)
	{
		if (Can)
		{
			I.Register(key, offers);
		}
	}

	/// <summary>
	/// Re-registering a key replaces its OfferInfo with a new one instead of merging the variants.
	/// </summary>
	public void Register(int key, OfferControl[] offers)
	{
		if (Can)
		{
			if (m_OffersDict.ContainsKey(key))
			{
				OfferInfo offerInfo = (m_OffersDict[key] = new OfferInfo());
				offerInfo.Key = key;
				offerInfo.Offers = offers;
			}
			else
			{
				OfferInfo offerInfo = new OfferInfo();
				offerInfo.Key = key;
				offerInfo.Offers = offers;
				m_OffersDict.Add(key, offerInfo);
			}
		}
	}

	/// <summary>
	/// The count table is created once per process, with a zero for each TypeOffer index. The steps
	/// then subscribe to player events and build every offer.
	/// </summary>
	private void Init()
	{
		int length = Enum.GetValues(typeof(TypeOffer)).Length;
		if (countShowOffers == null)
		{
			countShowOffers = new Dictionary<int, int>(length);
			for (int i = 0; i < length; i++)
			{
				countShowOffers.Add(i, 0);
			}
		}
		InitShowMessage();
		InitEvents();
		InitHints();
		InitParams();
	}

	private void InitParams()
	{
		InitChangeHealth();
		InitChangeArmor();
		InitChangeAmmo();
		InitRepairVehicle();
		InitPoliceStars();
		InitChangeHpAndAmmo();
		InitGetTank();
	}

	/// <summary>
	/// id_ActionHint is -1 when no hint timer runs. Closing the hint panel stops the timer and
	/// stores the id it returns. When the timer fires, ActionHint hides the hint, forgets tracked
	/// hint offers and resets the id.
	/// </summary>
	private void InitHints()
	{
		id_ActionHint = -1;
		if ((bool)UIUserHintMessagePanel)
		{
			UIUserHintMessagePanel.OnActive += delegate(int id, bool status)
			{
				if (!status)
				{
					id_ActionHint = TimerController.StaticStopTimer(id_ActionHint);
				}
			};
		}
		ActionHint = delegate
		{
			ManagerUserMessages.Hide(TypeUserMessage.Hint);
			DeactiveLastOffers(TypeUserMessage.Hint);
			id_ActionHint = -1;
		};
	}

	private void InitEvents()
	{
		MonoSingleton<PlayerController>.I.PlayerTarget.LifeControl.ChangeHealth += OnChangeHealth;
		MonoSingleton<PlayerController>.I.PlayerTarget.LifeControl.ChangeArmor += OnChangeArmorCommon;
		MonoSingleton<PlayerController>.I.VehicleControl.InVeh += OnSeatVehicle;
		MonoSingleton<PlayerController>.I.VehicleControl.OutVeh += OnOutVehicle;
		MonoSingleton<PlayerController>.I.ControlWeapon.ChangeCurrentWeaponData += OnChangeCurrentWeaponData;
		ControllerMiscPolice.I.Change += OnChangePoliceMisc;
	}

	/// <summary>
	/// Requests any rewarded ad; the callback receives its AdStateResult.
	/// </summary>
	private void AdForReward(Action<AdStateResult> res)
	{
		AdGenerator.Static_ShowAnyAD(true, 1, res);
	}

	private bool CheckAd()
	{
		return AdGenerator.Static_CanShowAnyAD(true, -1);
	}

	private bool CheckPlayerInVehicle(int categoryVeh, int kind)
	{
		return CheckVehicle(MonoSingleton<PlayerController>.I.VehicleControl.GetVehicle(), categoryVeh, kind);
	}

	private bool CheckVehicle(VehicleInfo veh, int categoryVeh, int kind)
	{
		return veh != null && veh.CheckID(categoryVeh, kind);
	}

	/// <summary>
	/// The tank test is category 0, kind 18; OnChangePoliceMisc uses the same pair for the player's
	/// vehicle.
	/// </summary>
	private bool VehicleIsTank(VehicleInfo veh)
	{
		return CheckVehicle(veh, 0, 18);
	}

	private bool PoliceStarsIsMax()
	{
		return PoliceStarsIsMax(ControllerMiscPolice.I.Stars);
	}

	private bool PoliceStarsIsMax(int stars)
	{
		return stars == 5;
	}

	private bool isHint
	{
		get
		{
			return id_ActionHint != -1;
		}
	}

	private bool CheckAdResult(AdStateResult res)
	{
		return res == AdStateResult.Finish;
	}

	private void OnActivationHealth()
	{
		Player.Info.LifeControl.SetMaxHealth();
	}

	/// <summary>
	/// The accept path records the accept first, then shows a rewarded ad, and refills health only
	/// when the ad reports Finish. The hint form and the dialog form share the same callbacks. The
	/// offer is also given CheckAd as its limit and periodHP as its period.
	/// </summary>
	private void InitChangeHealth()
	{
		Action callback = delegate
		{
			OfferCallback(true, delegate
			{
				AdForReward(delegate(AdStateResult result)
				{
					if (CheckAdResult(result))
					{
						OnActivationHealth();
					}
				});
			});
		};
		Action cancelCallback = delegate
		{
			OfferCallback(false);
		};
		TypeOffer typeOffer = TypeOffer.FillHealth;
		OffersBuilder offers = new OffersBuilder(typeOffer, ShowTypeOffer.Ad, m_MsgTypeChangeHealth).AddEventStrings("Мало хп", "Восстановление хп").AddLimited(CheckAd)
			.AddPeriod(periodHP);
		OfferShowModule show = new OfferShowModule
		{
			ShowMessage = DefaultSettingMessage
		};
		OfferShowModule offerShowModule = show.Add(new UserHintMessageControllerParams
		{
			UIParams = new UserMessageUIParams
			{
				isAccept = true,
				main = (StaticData.RUL ? "Пополнить" : "Refill"),
				accept = (StaticData.RUL ? "+1" : "+1"),
				mainSprite = MonoSingleton<SpriteData>.I.Health
			},
			OnAccept = callback,
			OnCancel = cancelCallback,
			ShowTime = m_TimeViewHint
		});
		offers = offers.AddInfo(offerShowModule.Add(new UserDialogMessageParams
		{
			UIParams = new UserMessageUIParams
			{
				isAccept = true,
				main = (StaticData.RUL ? "Мало здоровья" : "HP Low"),
				cancel = (StaticData.RUL ? "Отмена" : "Cancel"),
				accept = (StaticData.RUL ? " Восстановить" : " Full HP"),
				mainSprite = MonoSingleton<SpriteData>.I.Health,
				cancelSprite = null,
				acceptSprite = MonoSingleton<SpriteData>.I.AdVideoWatch
			},
			OnAccept = callback,
			OnCancel = cancelCallback
		}));
		Register((int)typeOffer, new OfferControl[1] { offers.Build() });
	}

	/// <summary>
	/// Fires for health above zero and below the set percent: with Max 200 and 30 percent, the
	/// limit is 60, so 45 qualifies. A health of 0 does not. It also checks the combined health and
	/// ammo offer.
	/// </summary>
	private void OnChangeHealth(FloatValue hp)
	{
		if (hp.Value > 0f && hp.Value < hp.Max * ProcentHPForExtraHelp / 100f)
		{
			ShowOffer(TypeOffer.FillHealth);
			OnChangeHpAndAmmo();
		}
	}

	/// <summary>
	/// Same flow as health: a rewarded ad that refills armor, with a hint form and a dialog form.
	/// </summary>
	private void InitChangeArmor()
	{
		Action callback = delegate
		{
			OfferCallback(true, delegate
			{
				AdForReward(delegate(AdStateResult result)
				{
					if (CheckAdResult(result))
					{
						Player.Info.LifeControl.SetMaxArmor();
					}
				});
			});
		};
		Action cancelCallback = delegate
		{
			OfferCallback(false);
		};
		TypeOffer typeOffer = TypeOffer.FillArmor;
		OffersBuilder offers = new OffersBuilder(typeOffer, ShowTypeOffer.Ad, m_MsgTypeChangeArmor).AddEventStrings("Мало брони", "Восстановление брони").AddLimited(CheckAd)
			.AddPeriod(periodArmor);
		OfferShowModule show = new OfferShowModule
		{
			ShowMessage = DefaultSettingMessage
		};
		OfferShowModule offerShowModule = show.Add(new UserHintMessageControllerParams
		{
			UIParams = new UserMessageUIParams
			{
				isAccept = true,
				main = (StaticData.RUL ? "Пополнить" : "Refill"),
				accept = (StaticData.RUL ? "+1" : "+1"),
				mainSprite = MonoSingleton<SpriteData>.I.Armor
			},
			OnAccept = callback,
			OnCancel = cancelCallback,
			ShowTime = m_TimeViewHint
		});
		offers = offers.AddInfo(offerShowModule.Add(new UserDialogMessageParams
		{
			UIParams = new UserMessageUIParams
			{
				isAccept = true,
				main = (StaticData.RUL ? "Мало брони" : "Armor Low"),
				cancel = (StaticData.RUL ? "Отмена" : "Cancel"),
				accept = (StaticData.RUL ? " Восстановить" : " Full Armor"),
				mainSprite = MonoSingleton<SpriteData>.I.Armor,
				cancelSprite = null,
				acceptSprite = MonoSingleton<SpriteData>.I.AdVideoWatch
			},
			OnAccept = callback,
			OnCancel = cancelCallback
		}));
		Register((int)typeOffer, new OfferControl[1] { offers.Build() });
	}

	private void OnChangeArmorCommon(FloatValue armor)
	{
		if (armor.Value > 0f && armor.Value < armor.Max * ProcentArmorForExtraHelp / 100f)
		{
			ShowOffer(TypeOffer.FillArmor);
		}
	}

	/// <summary>
	/// Cancelling resets the stored weapon to Fists before reporting the cancel.
	/// </summary>
	private void InitChangeAmmo()
	{
		Action callback = delegate
		{
			OfferCallback(true, delegate
			{
				AdForReward(delegate(AdStateResult result)
				{
					if (CheckAdResult(result))
					{
						OnActivationAmmo();
					}
				});
			});
		};
		Action cancelCallback = delegate
		{
			idWeaponFromAmmo = WeaponsKinds.Fists;
			OfferCallback(false);
		};
		TypeOffer typeOffer = TypeOffer.FillAmmo;
		OffersBuilder offers = new OffersBuilder(typeOffer, ShowTypeOffer.Ad, m_MsgTypeChangeAmmo).AddEventStrings("Мало патронов", "Добавление патронов").AddLimited(CheckAd)
			.AddPeriod(periodAmmo);
		OfferShowModule show = new OfferShowModule
		{
			ShowMessage = DefaultSettingMessage
		};
		OfferShowModule offerShowModule = show.Add(new UserHintMessageControllerParams
		{
			UIParams = new UserMessageUIParams
			{
				isAccept = true,
				main = (StaticData.RUL ? "Пополнить" : "Refill"),
				mainSprite = MonoSingleton<SpriteData>.I.Ammo
			},
			OnAccept = callback,
			OnCancel = cancelCallback,
			ShowTime = m_TimeViewHint
		});
		offers = offers.AddInfo(offerShowModule.Add(new UserDialogMessageParams
		{
			UIParams = new UserMessageUIParams
			{
				isAccept = true,
				main = (StaticData.RUL ? "Мало патронов" : "Ammo Low"),
				cancel = (StaticData.RUL ? "Отмена" : "Cancel"),
				mainSprite = null,
				acceptSprite = MonoSingleton<SpriteData>.I.AdVideoWatch
			},
			OnAccept = callback,
			OnCancel = cancelCallback
		}));
		Register((int)typeOffer, new OfferControl[1] { offers.Build() });
	}

	private void OnChangeCurrentWeaponData()
	{
		OnChangeAmmo(MonoSingleton<PlayerController>.I.ControlWeapon.CurrentWeapon);
	}

	private void OnActivationAmmo()
	{
		MonoSingleton<PlayerController>.I.ControlWeapon.AddWeaponCages(idWeaponFromAmmo, 1);
	}

	/// <summary>
	/// A missing weapon counts as not empty, so no ammo offer appears without one.
	/// </summary>
	private bool CheckCountAmmoIsZero(GlobalWeapon weapon)
	{
		return weapon != null && weapon.Ammo.CountAmmo <= 0;
	}

	/// <summary>
	/// The weapon type is stored before showing, so OnActivationAmmo adds cages to the weapon that
	/// ran dry. The combined offer is checked with isAmmoCall, since the ammo check has already
	/// passed here.
	/// </summary>
	private void OnChangeAmmo(GlobalWeapon weapon)
	{
		if (CheckCountAmmoIsZero(weapon))
		{
			idWeaponFromAmmo = MonoSingleton<PlayerController>.I.ControlWeapon.CurrentTypeWeapon;
			ShowOffer(TypeOffer.FillAmmo);
			OnChangeHpAndAmmo(true);
		}
	}

	public event Action<OfferArgs> ShowOfferEvent;

	/// <summary>
	/// Clears the shared builder and pushes two analytics messages: first type alone, then the same
	/// text plus show type, state name, the event string when present, and description.
	/// </summary>
	private void OnShowOffer(OfferArgs args)
	{
		sb.Remove(0, sb.Length);
		sb.Append("<Offer>").Append('<')
			.Append(args.Type)
			.Append('>');
		UserAnalytics.PushMessageSent(sb.ToString());
		sb.Append('<').Append(args.ShowType).Append('>')
			.Append('<')
			.Append((OfferState)args.State)
			.Append('>');
		if (!string.IsNullOrEmpty(args.Event))
		{
			sb.Append('<').Append(args.Event).Append('>');
		}
		sb.Append(args.Description);
		UserAnalytics.PushMessageSent(sb.ToString());
	}

	/// <summary>
	/// Editor context-menu test that sets stars to 5, the value PoliceStarsIsMax looks for.
	/// </summary>
	[ContextMenu("TestStars")]
	private void TestStars()
	{
		ControllerMiscPolice.I.Stars = 5;
	}

	/// <summary>
	/// The accepted ad sets the stars to 0. It is stored under key 0, which ShowOffer finds when
	/// the requested type casts to that int.
	/// </summary>
	private void InitPoliceStars()
	{
		Action callback = delegate
		{
			OfferCallback(true, delegate
			{
				AdForReward(delegate(AdStateResult result)
				{
					if (CheckAdResult(result))
					{
						ControllerMiscPolice.I.Stars = 0;
					}
				});
			});
		};
		Action cancelCallback = delegate
		{
			OfferCallback(false);
		};
		TypeOffer typeOffer = TypeOffer.RemoveCrimeLevel;
		OffersBuilder offers = new OffersBuilder(typeOffer, ShowTypeOffer.Ad, TypeUserMessage.Offer).AddEventStrings(null, "Снятие копов").AddLimited(CheckAd)
			.AddPeriod(periodPoliceStar);
		OfferShowModule show = new OfferShowModule
		{
			ShowMessage = DefaultSettingMessage
		};
		offers = offers.AddInfo(show.Add(new UserOfferMessageParams
		{
			UIParams = new UserOfferMessageUIParams
			{
				Type = TypeOffer.RemoveCrimeLevel,
				ShowType = ShowTypeOffer.Ad,
				ButtonAcceptMessage = (StaticData.RUL ? "Снять" : "Clear Crime")
			},
			OnAccept = callback,
			OnCancel = cancelCallback
		}));
		Register(0, new OfferControl[1] { offers.Build() });
	}

	/// <summary>
	/// Only level changes matter. At 5 stars outside a tank the delayed offer starts; any other
	/// level or being in a tank cancels a pending one.
	/// </summary>
	private void OnChangePoliceMisc(object sender, PoliceMiscEventArgs args)
	{
		if (args.ChangeLevel)
		{
			bool waitStars = PoliceStarsIsMax() && !CheckPlayerInVehicle(0, 18);
			WaitForPoliceStars(waitStars);
		}
	}

	/// <summary>
	/// The flag stops a second 10-second wait from starting while one runs. Passing false cancels a
	/// pending wait before it can show the offer.
	/// </summary>
	private void WaitForPoliceStars(bool state)
	{
		if (state)
		{
			if (!m_StartWaitPoliceStars)
			{
				m_StartWaitPoliceStars = true;
				m_CoroutinePoliceStars = StartCoroutine(Wait(10f, delegate
				{
					m_StartWaitPoliceStars = false;
					ShowOffer(TypeOffer.RemoveCrimeLevel);
				}));
			}
		}
		else if (m_StartWaitPoliceStars)
		{
			m_StartWaitPoliceStars = false;
			StopCoroutine(ref m_CoroutinePoliceStars);
		}
	}

	/// <summary>
	/// Builds two tank variants under key 2: an Ad variant that repairs 50 percent after a finished
	/// ad, and a Review variant that repairs fully without an ad. The car offer goes under key 1
	/// and uses the full repair value after an ad.
	/// </summary>
	private void InitRepairVehicle()
	{
		OfferControl[] tankOffers = new OfferControl[2];
		TypeOffer typeOffer = TypeOffer.RepairTank;
		ShowTypeOffer showTypeOffer = ShowTypeOffer.Ad;
		Action callback = delegate
		{
			OfferCallback(true, delegate
			{
				AdForReward(delegate(AdStateResult result)
				{
					if (CheckAdResult(result))
					{
						OnActivationRepairVehicle(0.5f);
					}
				});
			});
		};
		Action cancelCallback = delegate
		{
			OfferCallback(false);
		};
		OffersBuilder offers = new OffersBuilder(typeOffer, showTypeOffer, TypeUserMessage.Offer).AddEventStrings("Танк горит", "Починка танка").AddLimited(CheckAd)
			.AddPeriod(periodRepair);
		OfferShowModule offerShowModule = new OfferShowModule
		{
			ShowMessage = DefaultSettingMessage
		};
		offers = offers.AddInfo(offerShowModule.Add(new UserOfferMessageParams
		{
			UIParams = new UserOfferMessageUIParams
			{
				Type = typeOffer,
				ShowType = showTypeOffer,
				ButtonAcceptMessage = (StaticData.RUL ? "Починить(50%)" : "Repair(50%)")
			},
			OnAccept = callback,
			OnCancel = cancelCallback
		}));
		tankOffers[0] = offers.Build();
		showTypeOffer = ShowTypeOffer.Review;
		// The Review variant has no ad limit, since no ad is shown for it.
		OffersBuilder reviewOffers = offers.Init(typeOffer, showTypeOffer, TypeUserMessage.Offer).AddEventStrings("Танк горит", "Починка танка").AddLimited(null)
			.AddPeriod(periodRepair);
		offerShowModule = new OfferShowModule
		{
			ShowMessage = DefaultSettingMessage
		};
		reviewOffers.AddInfo(offerShowModule.Add(new UserOfferMessageParams
		{
			UIParams = new UserOfferMessageUIParams
			{
				Type = typeOffer,
				ShowType = showTypeOffer,
				ButtonAcceptMessage = (StaticData.RUL ? "Починить(100%)" : "Repair(100%)")
			},
			OnAccept = delegate
			{
				// Repairs first, then saves the used flag so RulesTank never picks Review again,
				// then opens the store page.
				OfferCallback(true, delegate
				{
					OnActivationRepairVehicle(1f);
					SetOfferByReview(TypeOffer.RepairTank.ToString(), 1);
					Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.crimegame");
				});
			},
			OnCancel = delegate
			{
				// Each cancel raises the session count that RulesTank compares with
				// countReviewForRepairTank.
				IncrementCountShowOfferByReview(TypeOffer.RepairTank);
				OfferCallback(false);
			}
		}));
		tankOffers[1] = offers.Build();
		Register(2, tankOffers);
		OffersBuilder carOffers = offers.Init(TypeOffer.RepairCar, ShowTypeOffer.Ad, TypeUserMessage.Offer).AddEventStrings("Транспорт горит", "Починка транспорта").AddLimited(CheckAd)
			.AddPeriod(periodRepair);
		offerShowModule = new OfferShowModule
		{
			ShowMessage = DefaultSettingMessage
		};
		carOffers.AddInfo(offerShowModule.Add(new UserOfferMessageParams
		{
			UIParams = new UserOfferMessageUIParams
			{
				Type = TypeOffer.RepairCar,
				ShowType = ShowTypeOffer.Ad,
				ButtonAcceptMessage = (StaticData.RUL ? "Починить" : "Repair")
			},
			OnAccept = delegate
			{
				OfferCallback(true, delegate
				{
					AdForReward(delegate(AdStateResult result)
					{
						if (CheckAdResult(result))
						{
							OnActivationRepairVehicle(1f);
						}
					});
				});
			},
			OnCancel = cancelCallback
		}));
		Register(1, new OfferControl[1] { offers.Build() });
	}

	/// <summary>
	/// Tanks heal by a fraction of MaxHealth, so 0.5 on a 400 max adds 200. Other ground vehicles
	/// ignore the fraction: they get a repairNow input and their life control reset.
	/// </summary>
	private void OnActivationRepairVehicle(float procentRepair)
	{
		if (!(curVeh == null))
		{
			if (VehicleIsTank(curVeh))
			{
				curVeh.LifeControl.Repair(curVeh.LifeControl.MaxHealth * procentRepair);
				return;
			}
			CarInputOutputData output = curVeh.linkToController.GetOutput();
			output.repairNow = true;
			curVeh.linkToController.SetInput(output);
			curVeh.LifeControl.SetDefault();
		}
	}

	/// <summary>
	/// Leaves the previous vehicle cleanly by unsubscribing and cancelling its repair wait.
	/// Unsubscribing before subscribing keeps one handler per vehicle. Entering a tank cancels any
	/// pending police-star offer.
	/// </summary>
	private void OnSeatVehicle(VehicleInfo veh)
	{
		if (curVeh != null)
		{
			curVeh.LifeControl.Change -= OnChangeHealthVehicle;
			curVeh = null;
			WaitForRepair(false);
		}
		if (!(veh == null))
		{
			GroundVehicle groundVehicle = veh as GroundVehicle;
			if (groundVehicle != null)
			{
				curVeh = groundVehicle;
				groundVehicle.LifeControl.Change -= OnChangeHealthVehicle;
				groundVehicle.LifeControl.Change += OnChangeHealthVehicle;
				if (VehicleIsTank(groundVehicle))
				{
					WaitForPoliceStars(false);
				}
			}
		}
	}

	/// <summary>
	/// Offers apply only if the vehicle is still alive. Leaving a live tank at 5 stars shows the
	/// crime offer at once instead of waiting 10 seconds.
	/// </summary>
	private void OnOutVehicle(VehicleInfo veh)
	{
		if (!(curVeh == null))
		{
			curVeh.LifeControl.Change -= OnChangeHealthVehicle;
			GroundVehicle groundVehicle = curVeh;
			curVeh = null;
			if (groundVehicle.LifeControl.Lived)
			{
				WaitForRepair(false);
				if (VehicleIsTank(groundVehicle) && PoliceStarsIsMax())
				{
					ShowOffer(TypeOffer.RemoveCrimeLevel);
				}
			}
		}
	}

	private bool CanShowOffer(TypeOffer type)
	{
		return true;
	}

	private bool CanShowVehicleRepair()
	{
		if (!CanShowOffer(TypeOffer.RepairCar))
		{
			return CanShowOffer(TypeOffer.RepairTank);
		}
		return true;
	}

	/// <summary>
	/// Chooses the tank or car repair offer by the vehicle currently stored.
	/// </summary>
	private void ShowVehicleRepair()
	{
		if (!(curVeh == null))
		{
			ShowOffer((!VehicleIsTank(curVeh)) ? TypeOffer.RepairCar : TypeOffer.RepairTank);
		}
	}

	/// <summary>
	/// A burning vehicle with health above zero starts a 1.5-second wait before the repair offer;
	/// any other state cancels a pending wait. Health is cut to int, so 0.6 counts as 0.
	/// </summary>
	private void OnChangeHealthVehicle(MonoBehaviour sender, LifeArgs args)
	{
		VehicleLifeControl vehicleLifeControl = sender as VehicleLifeControl;
		if (vehicleLifeControl != null)
		{
			int health = (int)args.Health.Value;
			WaitForRepair(health > 0 && vehicleLifeControl.IsFire);
		}
	}

	/// <summary>
	/// Calls act after the delay unless the coroutine is stopped first.
	/// </summary>
	private IEnumerator Wait(float timer, Action act)
	{
		yield return new WaitForSeconds(timer);
		if (act != null)
		{
			act();
		}
	}

	/// <summary>
	/// Same single-wait pattern as WaitForPoliceStars, with a 1.5-second delay.
	/// </summary>
	private void WaitForRepair(bool state)
	{
		if (state)
		{
			if (!m_StartWaitRepair)
			{
				m_StartWaitRepair = true;
				m_CoroutineRepairVeh = StartCoroutine(Wait(1.5f, delegate
				{
					m_StartWaitRepair = false;
					ShowVehicleRepair();
				}));
			}
		}
		else if (m_StartWaitRepair)
		{
			m_StartWaitRepair = false;
			StopCoroutine(ref m_CoroutineRepairVeh);
		}
	}

	private void OnActiveHealthAndAmmo(bool state)
	{
		if (state)
		{
			OnActivationAmmo();
			OnActivationHealth();
		}
	}

	/// <summary>
	/// Uses its own 30 percent limit cut to int: Max 155 gives 46, so health 46 does not qualify.
	/// From the health path, the ammo check runs here and stores the empty weapon. Passing true for
	/// the cooldown lets it appear right after the single offer just shown, even though that
	/// restarted the timer.
	/// </summary>
	private void OnChangeHpAndAmmo(bool isAmmoCall = false)
	{
		bool needOffer = false;
		float currentHealth = Player.Info.LifeControl.CurrentHealth;
		if (currentHealth > 0f && currentHealth < (float)(int)(Player.Info.LifeControl.MaxHealth * 0.3f))
		{
			if (isAmmoCall)
			{
				needOffer = true;
			}
			else if (CheckCountAmmoIsZero(MonoSingleton<PlayerController>.I.ControlWeapon.CurrentWeapon))
			{
				idWeaponFromAmmo = MonoSingleton<PlayerController>.I.ControlWeapon.CurrentTypeWeapon;
				needOffer = true;
			}
		}
		if (needOffer)
		{
			ShowOffer(TypeOffer.FillHpAndAmmo, true);
		}
	}

	/// <summary>
	/// One finished ad grants both a cage for the stored weapon and full health; any other result
	/// grants nothing.
	/// </summary>
	private void InitChangeHpAndAmmo()
	{
		Action callback = delegate
		{
			OfferCallback(true, delegate
			{
				AdForReward(delegate(AdStateResult result)
				{
					OnActiveHealthAndAmmo(CheckAdResult(result));
				});
			});
		};
		Action cancelCallback = delegate
		{
			OfferCallback(false);
		};
		TypeOffer typeOffer = TypeOffer.FillHpAndAmmo;
		OffersBuilder offers = new OffersBuilder(typeOffer, ShowTypeOffer.Ad, m_MsgTypeChangeHealthAndAmmo).AddEventStrings("Мало хп и патронов", "Восстановление хп и пополнение патронов").AddLimited(CheckAd)
			.AddPeriod(periodHpAndAmmo);
		OfferShowModule show = new OfferShowModule
		{
			ShowMessage = DefaultSettingMessage
		};
		OfferShowModule offerShowModule = show.Add(new UserHintMessageControllerParams
		{
			UIParams = new UserMessageUIParams
			{
				isAccept = true,
				mainSprite = MonoSingleton<SpriteData>.I.Health
			},
			OnAccept = callback,
			OnCancel = cancelCallback,
			ShowTime = m_TimeViewHint
		});
		offers = offers.AddInfo(offerShowModule.Add(new UserDialogMessageParams
		{
			UIParams = new UserMessageUIParams
			{
				isAccept = true,
				main = (StaticData.RUL ? "Восстановить здоровье и получить обойм(+1)" : "Full Health and get cages(+1)"),
				cancel = (StaticData.RUL ? "Отмена" : "Cancel"),
				accept = (StaticData.RUL ? "Пополнить" : "Accept"),
				cancelSprite = null,
				acceptSprite = MonoSingleton<SpriteData>.I.AdVideoWatch
			},
			OnAccept = callback,
			OnCancel = cancelCallback
		}));
		Register((int)typeOffer, new OfferControl[1] { offers.Build() });
	}

	/// <summary>
	/// No ad limit is set. The finished-ad callback only writes an error log and grants nothing.
	/// </summary>
	private void InitGetTank()
	{
		TypeOffer typeOffer = TypeOffer.GetTank;
		ShowTypeOffer showTypeOffer = ShowTypeOffer.Ad;
		OffersBuilder offers = new OffersBuilder(typeOffer, showTypeOffer, TypeUserMessage.Offer).AddEventStrings("Получить танк", "Получение танка").AddLimited(null)
			.AddPeriod(periodGetTank);
		OfferShowModule show = new OfferShowModule
		{
			ShowMessage = DefaultSettingMessage
		};
		offers = offers.AddInfo(show.Add(new UserOfferMessageParams
		{
			UIParams = new UserOfferMessageUIParams
			{
				Type = typeOffer,
				ShowType = showTypeOffer,
				ButtonAcceptMessage = (StaticData.RUL ? "Получить" : "Get")
			},
			OnAccept = delegate
			{
				OfferCallback(true, delegate
				{
					AdForReward(delegate
					{
						UnityEngine.Debug.LogError("Добавь танк сучка");
					});
				});
			},
			OnCancel = delegate
			{
				OfferCallback(false);
			}
		}));
		Register((int)typeOffer, new OfferControl[1] { offers.Build() });
	}

	/// <summary>
	/// The answer is reported before act runs, so analytics see accept or cancel even when the ad
	/// later fails, and m_OfferArgs is already reset while the ad plays.
	/// </summary>
	private void OfferCallback(bool state, Action act = null)
	{
		EventSendMessage(state ? 1 : 0);
		if (act != null)
		{
			act();
		}
	}
}
