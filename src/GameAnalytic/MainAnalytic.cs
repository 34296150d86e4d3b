/*
 * Builds analytics strings from mission, cutscene, reward, ammo and shop events and pushes them to
 * UserAnalytics. All state is static and shared by every instance. Awake runs Init, which creates
 * the message builders once and adds them to an ordered pipeline. Start subscribes the event
 * handlers, and OnDestroy unsubscribes them and empties the builders. Each send joins every
 * pipeline element's untagged text into m_CommonMsg. A mission send also resets the temporary and
 * additional mission parts, and prefixes "ERROR" when the game state is not Mission.
 */
namespace GameAnalytic {
	using System;
	using System.Collections.Generic;
	using UnityEngine;
	using PrilaVan;

	public class MainAnalytic : MonoBehaviour {
		/// <summary>
		/// Maps cutscene types to their message text. InitCutscene refetches it from CutsceneData
		/// on every call, and OnCutsceneEvent reads it.
		/// </summary>
		private static Dictionary<System.Type,string> m_BindTypeCutsceneWithMessage;
		private static OneMessage m_GameTime;
		private static OneMessage m_Loop;
		private static MiscEvents m_MiscEvent;
		private static MessageCreatorBase m_TempMsg;
		private static MessageCreatorBase m_CommonMsg;
		private static MissionMessages m_CombineForMission;
		private static GameState m_GameState;
		private static RewardHandler m_Rewardhandler;
		private static WeaponDataHandler m_WeaponDataHandler;
		/// <summary>
		/// OnDestroy never resets this flag, so a later instance skips construction and reuses the
		/// cleared builders and the pipeline list already filled.
		/// </summary>
		private static bool m_IsInit;
		private const string daily = "Daily";
		private const string story = "Story";
		private const string undefined = "Undefined";
		private const int DefCapBranch = 100;

		/// <summary>
		/// Read only by CreatePipeline during the first Init; when false, sent strings carry no
		/// game-time segment.
		/// </summary>
		[SerializeField] private bool m_GameTimeAdd = true;

		/// <summary>
		/// Does nothing until WeaponDataInit has created the handler; Start creates it inactive, so
		/// ammo tracking starts only after a call here with true.
		/// </summary>
		public static void ActiveOutOfAmmo(bool state) {
			if(m_WeaponDataHandler != null) {
				m_WeaponDataHandler.Active(state);
			}
		}

		/// <summary>
		/// The skip-period helper is built only once, while the type-to-message table is replaced
		/// on every call.
		/// </summary>
		static void InitCutscene() {
			m_BindTypeCutsceneWithMessage = CutsceneData.Get();
			if(m_CutsceneSkipPeriods == null) {
				m_CutsceneSkipPeriods = new ImprovedPeriods(CutsceneSkipTimers);
			}
		}

		/// <summary>
		/// Order matters: the builders must exist before CreatePipeline stores references to them,
		/// and m_GameState must exist before FreeState sets it. A repeated Init only refreshes the
		/// game state.
		/// </summary>
		private void Init() {
			if(m_IsInit) {
				FreeState();
				return;
			}

			m_IsInit = true;

			InitCutscene();

			m_GameState = new GameState(DefCapBranch);
			m_TempMsg = new TaskMessages(300);
			m_CommonMsg = new TaskMessages(300);
			m_CombineForMission = new MissionMessages(new TaskMessages(100), 200);
			m_GameTime = new OneMessage(() => AnalyticGameTime.GetCurrentPeriodMessage(), 100);
			m_Loop = new OneMessage(() => DailyLoop.MainLoopID, 100);
			// Receives CommonSend, not MissionSend, so misc events never get the ERROR prefix and
			// never reset the mission parts.
			m_MiscEvent = new MiscEvents(CommonSend, 200);

			CreatePipeline();
			FreeState();
		}

		/// <summary>
		/// Empties every builder but keeps the pipeline list, so the same objects stay registered.
		/// </summary>
		private static void FullClear() {
			m_GameState.Clear();
			m_TempMsg.Clear();
			m_CommonMsg.Clear();
			m_CombineForMission.FullClear();
			m_GameTime.Clear();
			m_Loop.Clear();
			m_MiscEvent.Clear();
		}

		/// <summary>
		/// The order of Add calls fixes the segment order in every message: optional game time,
		/// loop ID, game state, mission parts, misc events.
		/// </summary>
		private void CreatePipeline() {
			if(m_GameTimeAdd) {
				m_MessagePipeline.Add(m_GameTime);
			}
			m_MessagePipeline.Add(m_Loop);
			m_MessagePipeline.Add(m_GameState);
			m_MessagePipeline.Add(m_CombineForMission);
			m_MessagePipeline.Add(m_MiscEvent);
		}

		#region CutsceneEvents
		private static ImprovedPeriods m_CutsceneSkipPeriods;
		private static float m_CutsceneTime;
		/// <summary>
		/// Second thresholds handed to ImprovedPeriods, which turns the time from cutscene start to
		/// skip into a period label.
		/// </summary>
		private static readonly float[] CutsceneSkipTimers = new float[] {2f, 5f, 10f, 20f, 30f, 40f, 50f, 60f};

		/// <summary>
		/// Handlers are always removed first, so repeated calls with true never double-subscribe
		/// and false only unsubscribes.
		/// </summary>
		static void GlobalEventsInit(bool state) {
			GlobalMissionEvents.CutsceneEvent -= OnCutsceneEvent;
			GlobalMissionEvents.MissionEvent -= OnMissionEvent;

			if(state) {
				GlobalMissionEvents.CutsceneEvent += OnCutsceneEvent;
				GlobalMissionEvents.MissionEvent += OnMissionEvent;
			}
		}

		static void OnCutsceneEvent(GlobalMissionEvents.CutsceneArgs args) {
			// *Множество разных конкретных сообщений для данного типа
			string msg = null;
			string msgAdditional = null;

			if(args.Event == GlobalMissionEvents.TypeCutsceneEvent.Begin) {
				// Skip measures from this stamp. A Skip with no earlier Begin measures from the
				// last cutscene start, or from the static default of zero.
				m_CutsceneTime = Time.time;
			}
			else if(args.Event == GlobalMissionEvents.TypeCutsceneEvent.Skip) {
				msgAdditional = m_CutsceneSkipPeriods.GetPeriodStringByTime(Time.time - m_CutsceneTime);
			}

			// This one type is split by AddID. Any other AddID leaves msg null, and nothing is
			// sent.
			if(args.Type == typeof(PreSceneMission_2_1)) {
				if(args.AddID == "9.3.2") {
					msg = "Катсцена9.3.2";
				}
				else if(args.AddID == "10.1") {
					msg = "Катсцена10.1";
				}
			}
			else if(!m_BindTypeCutsceneWithMessage.TryGetValue(args.Type, out msg)) {
				msg = null;
			}

			if(string.IsNullOrEmpty(msg)) {
				return;
			}

			// Temp is cleared first so leftovers do not leak in. The event name is joined with
			// "Cutscene", giving for example "SkipCutscene", followed by the cutscene text and,
			// for skips only, the period label.
			m_CombineForMission.Temp.Clear();
			m_CombineForMission.AddAnyTemp(args.Event + "Cutscene");
			m_CombineForMission.AddAnyTemp(msg);
			m_CombineForMission.AddAnyTemp(msgAdditional);
			MissionSend();
		}
		#endregion

		#region MissionEvents
		/// <summary>
		/// Messages go into the additional part, but only SimpleEvent sends at once. For other
		/// kinds they wait for the next MissionSend from any source, unless the next mission event
		/// clears them first.
		/// </summary>
		static void OnMissionEvent(GlobalMissionEvents.MissionArgs args) {
			if(args.Event == GlobalMissionEvents.TypeMissionEvent.None) {
				return;
			}

			m_CombineForMission.AdditionalClear();

			if(args.TypeMessage == GlobalMissionEvents.TypeMessage.Single) {
				m_CombineForMission.AddMessage(args.Message);
			}
			else if(args.TypeMessage == GlobalMissionEvents.TypeMessage.Multi) {
				List<string> messages = args.Messages;
				string message;
				// rightCount counts the usable entries. For ["", "a", null] it ends at 1 and only
				// "a" is added. An empty list also ends at 0 and takes the error path.
				int total = messages.Count;
				int rightCount = total;
				for(int i = 0; i < total; i++) {
					message = messages[i];
					if(string.IsNullOrEmpty(message)) {
						rightCount--;
						continue;
					}
					m_CombineForMission.AddMessage(message);
				}
				if(rightCount == 0) {
					m_CombineForMission.AdditionalClear();
					Debug.LogError("Зачем отправляешь пустые события");
					return;
				}
			}
			
			if(args.Event == GlobalMissionEvents.TypeMissionEvent.SimpleEvent) {
				MissionSend();
			}
		}
		#endregion

		void Awake() {
			Init();
		}

		void Start() {
			RewardInit(true);
			// Creates the ammo handler without subscribing it; ActiveOutOfAmmo switches it on
			// later.
			WeaponDataInit(false);
			DailyEvents(true);
			StoryEvents(true);
			GlobalEventsInit(true);
			m_MiscEvent.Active(true);
		}

		void OnDestroy() {
			RewardInit(false);
			WeaponDataInit(false);
			DailyEvents(false);
			StoryEvents(false);
			GlobalEventsInit(false);
			m_MiscEvent.Active(false);
			// Runs after every unsubscribe, so no handler can write into builders that were just
			// emptied.
			FullClear();
		}

		#region Story

		private void StoryEvents(bool state) {
			MiniKostilMissionController.StartMission -= OnStartStory;
			MiniKostilMissionController.FailMission -= OnFailStory;
			MiniKostilMissionController.CompleteMission -= OnCompleteStory;
			MiniKostilMissionController.Restart -= OnRestartStory;

			if(state) {
				MiniKostilMissionController.StartMission += OnStartStory;
				MiniKostilMissionController.FailMission += OnFailStory;
				MiniKostilMissionController.CompleteMission += OnCompleteStory;
				MiniKostilMissionController.Restart += OnRestartStory;
			}
		}

		private static void OnStartStory(string index) {
			// Skipped while already in Mission state, so a repeated start does not emit a second
			// Begin.
			if(UnvalidateStory || IsMission) {
				return;
			}
			string displayID = GetDisplayIdByIndex(index);
			if(string.IsNullOrEmpty(displayID)) {
				displayID = "ERROR";
			}
			OnStartMission(GetCommonIdByIndex(index), displayID, story);
		}

		private static string GetCommonIdByIndex(string index) {
			return MiniKostilMissionController.Static_GetCommonIDByIndex(index);
		}

		private static string GetDisplayIdByIndex(string index) {
			return MiniKostilMissionController.Static_GetDisplayIDByIndex(index);
		}

		private static void OnRestartStory(string index) {
			if(UnvalidateStory) {
				return;
			}
			// A restart is reported as a Fail of the temporary mission part; index is not used.
			m_CombineForMission.Temp.Fail();
			MissionSend();
		}

		private static void OnFailStory(string index) {
			if(UnvalidateStory) {
				return;
			}
			m_TempMsg.Clear();
			m_TempMsg.AddAny(story);
			string displayID = GetDisplayIdByIndex(index);
			if(string.IsNullOrEmpty(displayID)) {
				displayID = "ERROR";
			}
			OnEndMission(false, GetCommonIdByIndex(index), displayID, story);
		}

		private static void OnCompleteStory(string index) {
			if(UnvalidateStory) {
				return;
			}
			string displayID = GetDisplayIdByIndex(index);
			if(string.IsNullOrEmpty(displayID)) {
				displayID = "ERROR";
			}
			OnEndMission(true, GetCommonIdByIndex(index), displayID, story);
		}

		private static bool UnvalidateStory {
			get {
				return !MiniKostilMissionController.Can;
			}
		}

		#endregion

		#region Daily
		void DailyEvents(bool state) {
			// When the daily controller is unavailable, this returns before touching
			// subscriptions, on both subscribe and unsubscribe.
			if(UnvalidateDaily) {
				return;
			}
			var dailyController = DailyMissionController.I;
			dailyController.OnStart -= OnStartDaily;
			dailyController.OnComplete -= OnCompleteDaily;
			dailyController.OnFail -= OnFailDaily;
			if(state) {
				dailyController.OnStart += OnStartDaily;
				dailyController.OnComplete += OnCompleteDaily;
				dailyController.OnFail += OnFailDaily;
			}
		}

		private static bool UnvalidateDaily {
			get {
				return !DailyMissionController.Can;
			}
		}

		private static void OnStartDaily(string id, int index) {
			if(UnvalidateDaily) {
				return;
			}
			// Daily missions have no display ID, so null is passed where story missions pass
			// theirs.
			OnStartMission(id, null, daily);
		}

		private static void OnCompleteDaily(string id, int index) {
			if(UnvalidateDaily) {
				return;
			}
			OnEndMission(true, id, null, daily);
		}

		private static void OnFailDaily(string id, int index) {
			if(UnvalidateDaily) {
				return;
			}
			OnEndMission(false, id, null, daily);
		}
		#endregion

		void RewardInit(bool state) {
			// This lambda is captured only when the handler is first created; later calls only
			// toggle Active. Each reward event sends "RewardWindow" followed by its outcome.
			var Send = new System.Action<string>(str => {
				m_CombineForMission.AddAnyTemp("RewardWindow");
				m_CombineForMission.AddAnyTemp(str);
				MissionSend();
			});
			if(m_Rewardhandler == null) {
				m_Rewardhandler = new RewardHandler() {
					OnShow = () => Send("Show"),
					OnReward = () => Send("Reward"),
					OnRewardAdsClick = () => {
						m_CombineForMission.AddAnyTemp("RewardWindow");
						m_CombineForMission.AddAnyTemp("RewardAds");
						m_CombineForMission.AddAnyTemp("Click");
						MissionSend();
					},
					OnRewardAdsGet = (AdStateResult res) => {
						m_CombineForMission.AddAnyTemp("RewardWindow");
						m_CombineForMission.AddAnyTemp("RewardAds");
						m_CombineForMission.AddAnyTemp(res.ToString());
						MissionSend();
					}
				};
			}
			m_Rewardhandler.Active(state);
		}

		void WeaponDataInit(bool state) {
			if(m_WeaponDataHandler == null) {
				m_WeaponDataHandler = new WeaponDataHandler() {
					OutOfCurrentWeaponAmmo = (GlobalWeapon weap) => {
						// The weapon's numeric TYPE is cast to WeaponsKinds so the kind's name is
						// sent.
						m_CombineForMission.AddAnyTemp(((WeaponsKinds)weap.TYPE).ToString());
						m_CombineForMission.AddAnyTemp("Кончились патроны");
						MissionSend();
					}
				};
			}
			m_WeaponDataHandler.Active(state);
		}

		private static void MissionState() {
			m_GameState.Set(GameState.State.Mission);
		}

		private static void FreeState() {
			// Mission state is used only when the story controller is available and holds a
			// mission; otherwise the state is Free.
			if(MiniKostilMissionController.Can && MiniKostilMissionController.I.HaveMission) {
				MissionState();
			}
			else {
				m_GameState.Set(GameState.State.Free);
			}
		}

		private static void AddGoldMission() {
			bool isGold = PrilaVan.GoldMonstersController.GetUsingGold();
			// Appends to m_TempMsg without clearing it; each caller clears it and adds the kind
			// and ID first.
			m_TempMsg.AddAny(isGold ? "Gold" : "Common");
		}

		private static void OnStartMission(string mainID, string displayID, string msg) {
			// Mission state is set before sending, so MissionSend does not prefix ERROR. A const
			// entry keyed by mainID, built from kind, ID and Gold/Common, is registered with true
			// on start.
			MissionState();
			m_CombineForMission.Temp.Begin();
			m_CombineForMission.Temp.AddAny(displayID);
			m_TempMsg.Clear();
			m_TempMsg.AddAny(msg);
			m_TempMsg.AddAny(mainID);
			AddGoldMission();
			m_CombineForMission.AddConst(mainID, m_TempMsg.ToString(true), true);
			MissionSend();
		}

		/// <summary>
		/// Same build as a start, but the const entry is flagged false, sent once, then removed.
		/// After that FreeState recomputes the state, so later messages no longer carry this
		/// mission.
		/// </summary>
		private static void OnEndMission(bool complete, string mainID, string displayID, string msg) {
			MissionState();
			if(complete) {
				m_CombineForMission.Temp.Complete();
			}
			else {
				m_CombineForMission.Temp.Fail();
			}
			m_CombineForMission.Temp.AddAny(displayID);
			m_TempMsg.Clear();
			m_TempMsg.AddAny(msg);
			m_TempMsg.AddAny(mainID);
			AddGoldMission();
			m_CombineForMission.AddConst(mainID, m_TempMsg.ToString(true), false);
			MissionSend();
			m_CombineForMission.RemoveConst(mainID);
			FreeState();
		}

		private static bool IsMission {
			get {
				return m_GameState.IsState(GameState.State.Mission);
			}
		}

		/// <summary>
		/// Ordered parts joined into every message; filled once by CreatePipeline.
		/// </summary>
		private static List<IGetMessage> m_MessagePipeline = new List<IGetMessage>(10);

		private static void CommonSend() {
			SendAnalyticMessage(GetSendMessage());
		}

		private static void MissionSend() {
			// The state is read before the message is built, so the ERROR prefix reflects the
			// state at send time.
			bool isClear = !IsMission;
			string msg = GetSendMessage();
			if(isClear) {
				msg = MainAnalytic.AddError(msg);
			}
			// Temporary and additional parts apply to one message only; const entries persist
			// until RemoveConst.
			m_CombineForMission.Temp.Clear();
			m_CombineForMission.AdditionalClear();
			SendAnalyticMessage(msg);
		}

		private static string GetSendMessage() {
			for(int i = 0, total = m_MessagePipeline.Count;i < total;i++) {
				// Each element gives its untagged text, which is appended in pipeline order before
				// the tagged whole is returned.
				m_CommonMsg.AddAnyWithoutTag(m_MessagePipeline[i].ToString(false));
			}
			return m_CommonMsg.ToString(true);
		}

		private static void SendAnalyticMessage(string msg) {
			UserAnalytics.PushMessageSent(msg);
		}

		private static string AddError(string str) {
			// Overwrites whatever m_TempMsg held.
			m_TempMsg.Clear();
			m_TempMsg.AddAny("ERROR");
			m_TempMsg.AddAnyWithoutTag(str);
			return m_TempMsg.ToString(true);
		}

		private static void Send() {
			SendAnalyticMessage(GetSendMessage());
		}

		/// <summary>
		/// Holds shop, ATM, package, daily and start-window texts in its own buffer, which is a
		/// pipeline element. Each handler clears it, fills it, calls m_Send so the pipeline picks
		/// the text up, then clears it so the text does not reach later sends.
		/// </summary>
		private class MiscEvents : MessageCreatorBase {
			private const string Buy = "Buy";
			private const string Ammo = "Ammo";
			private const string Money = "Money";
			private const string Space = " ";
			private const string Daily = "Daily";
			private const string Success = "Success";
			private const string Bad = "Bad";
			private const string Skip = "Skip";

			private const string Zone = "Zone = ";
			private const string ATM = "ATM";
			private const string WeaponShop = "WeaponShop";
			private const string MiscShop = "MiscShop";

			private const string Use = "Use";
			private const string Percent = "%";

			private Action m_Send;

			public MiscEvents(Action send, int cap) : base(cap) {
				m_Send = send;
			}

			/// <summary>
			/// Static events are always rebound. Singleton events are bound only if their
			/// controller is available at call time; one that appears later stays unbound until the
			/// next call with true.
			/// </summary>
			public void Active(bool state) {
				ShopWeapon.BuyEvent2 -= OnWeaponBuyEvent;
				ATMsController.MainEvents -= ATMEvent;
				AidShopController.MainEvents -= AidShopEvent;

				if(state) {
					ShopWeapon.BuyEvent2 += OnWeaponBuyEvent;
					ATMsController.MainEvents += ATMEvent;
					AidShopController.MainEvents += AidShopEvent;
				}

				if(ControllerStartMission.Can) {
					ControllerStartMission.I.MainEvents -= OnStartMissionEvent;
					if(state) {
						ControllerStartMission.I.MainEvents += OnStartMissionEvent;
					}
				}

				if(DailyMissionController.Can) {
					DailyMissionController.I.OnBuying -= OnDailyBuyEvent;
					DailyMissionController.I.UIEvents -= OnDailyUIEvent;
					if(state) {
						DailyMissionController.I.OnBuying += OnDailyBuyEvent;
						DailyMissionController.I.UIEvents += OnDailyUIEvent;
					}
				}

				if(PackagesControl.Can) {
					PackagesControl.I.MainEvent -= OnPackageEvent;
					if(state) {
						PackagesControl.I.MainEvent += OnPackageEvent;
					}
				}
			}

			private void OnPackageEvent(PackagesControl.Args args) {
				if(args.Event == TypePackageEvent.Use) {
					Clear();
					AddAny(Use);
					AddAny(args.Pack.ToString());
					// A value of -1 or less means no fill level, so no band is added. Otherwise
					// the ratio becomes a band: 0.75 gives 75, which falls in "60 - 90 %". A
					// negative percent gets no band.
					if(args.CurrentValue.Value > -1f) {
						int value = (int) (args.CurrentValue.RatioValueMax * 100);
						if(value >= 90) {
							AddAny("100 - 90 " + Percent);
						}
						else if(value >= 60) {
							AddAny("60 - 90 " + Percent);
						}
						else if(value >= 30) {
							AddAny("30 - 60 " + Percent);
						}
						else if(value >= 0) {
							AddAny("0 - 30 " + Percent);
						}
					}
					if(m_Send != null) {
						m_Send();
					}
					Clear();
				}
			}

			void AidShopEvent(AidShopController.Args args) {
				if(args.Event == AidShopController.TypeEvent.Buy) {
					Clear();
					// Clear runs before each use of m_SB, so the pack text and the zone text are
					// built separately before the message itself.
					m_SB.Append(args.Pack).Append(Space).Append(args.Power);
					string pack = m_SB.ToString();
					Clear();
					m_SB.Append(Zone).Append(args.ID);
					string zone = m_SB.ToString();
					Clear();
					AddAny(Buy);
					AddAny(zone);
					AddAny(pack);
					if(m_Send != null) {
						m_Send();
					}
					Clear();
				}
			}

			void ATMEvent(ATMsController.Args args) {
				if(args.Event == ATMsController.ATMEvent.GetMoney) {
					Clear();
					m_SB.Append(Zone).Append(args.ID);
					string zone = m_SB.ToString();
					Clear();
					AddAny(ATM);
					AddAny(zone);
					AddAny(args.Event.ToString());
					// An AdStateResult of None is reported as "Bad"; any other result is sent by
					// name.
					string result = Bad;
					if(args.GetMoneyResult != AdStateResult.None) {
						result = args.GetMoneyResult.ToString();
					}
					AddAny(result);
					if(m_Send != null) {
						m_Send();
					}
					Clear();
				}
			}

			void OnStartMissionEvent(ControllerStartMission.Args args) {
				if(!args.IsStartWindow && !args.IsGoldBonusWindow) {
					return;
				}
				Clear();
				// Only start and gold-bonus windows are reported, and a start window's Close is
				// dropped. A gold-bonus Get also carries the ad result, with None reported as
				// "Bad".
				if(args.IsStartWindow && args.Action == ControllerStartMission.TypeAction.Close) {
					return;
				}
				AddAny(args.MissionName);
				AddAny(args.Window.ToString());
				AddAny(args.Action.ToString());
				if(args.IsGoldBonusWindow && args.Action == ControllerStartMission.TypeAction.Get) {
					string result = Bad;
					if(args.ResultGoldBonus != AdStateResult.None) {
						result = args.ResultGoldBonus.ToString();
					}
					AddAny(result);
				}
				if(m_Send != null) {
					m_Send();
				}
				Clear();
			}

			void OnDailyUIEvent(DailyMissionController.UIEventArgs args) {
				Clear();
				AddAny(args.Event.ToString());
				if(m_Send != null) {
					m_Send();
				}
				Clear();
			}

			private void OnDailyBuyEvent(string id, int index) {
				Clear();
				AddAny(Buy);
				AddAny(Daily);
				AddAny(id);
				if(m_Send != null) {
					m_Send();
				}
				Clear();
			}

			private void OnMiscBuyEvent(TypePackage pack, int power) {
			}

			void OnWeaponBuyEvent(ShopWeapon.Args args) {
				Clear();
				AddAny(Buy);
				// Purchases in ALTERMONEY get an extra "Ammo" segment before the weapon kind.
				if(args.CurrencyType == CurrencyType.ALTERMONEY) {
					AddAny(Ammo);
				}
				AddAny(args.Kind.ToString());
				if(m_Send != null) {
					m_Send();
				}
				Clear();
			}
		}
	}
}
