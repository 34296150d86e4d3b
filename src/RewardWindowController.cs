/*
 * Singleton that shows a mission reward window and pays the reward as money, with a separate
 * amount after an ad. UI clicks and ad results become integer codes sent through Events. A
 * RewardHandler created in Start listens for those codes and does the paying, hiding or reopening,
 * so each action passes through CallEvent first. Awake wires the UI, Start sets the ad action and
 * the handler, and Show or ShowRewardWindow later opens the window.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
public class RewardWindowController : MonoSingleton<RewardWindowController>
{
    /// <summary>
    /// Receives every code except NONE. The RewardHandler built in CallBacksInit is the listener
    /// that turns codes into actions.
    /// </summary>
    public event Action<Args> Events;

    //STATES
    public const int NONE = -1;
    /// <summary>
    /// These values serve both as states and as event codes. InitUI hands REWARD, ADS_REWARD_CLICK
    /// and ADS_SKIP to the UI as its button ids.
    /// </summary>
    public const int SHOW = 1;
    public const int HIDE = 2;
    public const int REWARD = 3;
    public const int ADS_REWARD_CLICK = 4;
    public const int ADS_REWARD_GET = 5;
    public const int ADS_SKIP = 6;

    //EVENTS
    public event Action ShowEvent;
    public event Action HideEvent;

    [SerializeField] private RewardWindowUI m_UI;

    private IDeferredBranchAction m_Ads;

    private int rewardNoAds = 0;
    private int rewardWithAds = 0;

    private int m_State = HIDE;

    private Action<AdStateResult> m_AdCallback;

    private RewardHandler m_RewardHandler;

    protected override void OnAwake()
    {
        Init();
    }

    void Start()
    {
        CallBacksInit();
    }

    private void CallBacksInit()
    {
        m_AdCallback = OnAdsRewardGet;

        //Ads
        SetAdsAction(new AdDeferredAction());

        // REWARD pays rewardNoAds and hides. ADS_REWARD_CLICK plays the ad through m_Ads.
        // ADS_REWARD_GET pays only on Finish. ADS_SKIP either reopens the window or falls back to
        // REWARD.
        m_RewardHandler = new RewardHandler
        {
            OnHide = () => MobileJoystickHelper.Show(),
            OnReward = () => 
            {
                PlayerController.I.ControlCurrency.Money += rewardNoAds;
                Hide();
            },
            OnRewardAdsClick = () => OnClickGetBonus(),
            OnRewardAdsGet = (AdStateResult res) =>
            {
                if (res == AdStateResult.Finish)
                {
                    // A negative ad reward is clamped, for example -5 pays 0.
                    int val = Math.Max(0, rewardWithAds);
                    PlayerController.I.ControlCurrency.Money += val;
                    Hide();
                }
            },
            OnSkipAds = () => OnClickAfterSkip()
        };
        // Active(true) unsubscribes before subscribing, so the handler is attached once.
        m_RewardHandler.Active(true);
    }

    /// <summary>
    /// A skipped ad swaps in the after-skip panel before ADS_REWARD_GET reaches the handler, which
    /// pays nothing for Skip.
    /// </summary>
    private void OnAdsRewardGet(AdStateResult state)
    {
        if(state == AdStateResult.Skip)
        {
            m_UI.ShowAfterSkip();
        }
        CallEvent(ADS_REWARD_GET, state);
    }

    /// <summary>
    /// True only when DailyMissionController exists and has parameters for missionID.
    /// ShowRewardWindow does not test Can, so callers check this first.
    /// </summary>
    public bool CanShow(string missionID)
    {
        if(!DailyMissionController.Can)
        {
            return false;
        }

        MissionParameters.MissionParametersContainer missionParams =
            DailyMissionController.I.GetMissionParameters(missionID);
        if(missionParams == null)
        {
            return false;
        }

        return true;
    }

    public void ShowRewardWindow(string missionID)
    {
        MissionParameters.MissionParametersContainer missionParams = 
            DailyMissionController.I.GetMissionParameters(missionID);
        if(missionParams == null)
        {
            Debug.LogError("No reward with ID " + missionID);
            return;
        }
        // GetReward(false) supplies the plain amount and GetReward(true) the amount after an ad.
        Show(missionParams.Reward.GetReward(false).MoneyReward, missionParams.Reward.GetReward(true).MoneyReward);
    }

    public void SetAdsAction(IDeferredBranchAction ads)
    {
        m_Ads = ads;
    }

    public void Hide()
    {
        m_UI.SetOff();
        ChangeState(HIDE);
    }

    public void Show(int _reward, int _adsReward)
    {
        InnerShow(_reward, _adsReward);
    }

    private void OnClickGetBonus()
    {
        // Without an ad action the click does nothing and the window stays open.
        if (m_Ads != null)
        {
            m_Ads.CallAction(m_AdCallback);
        }
    }

    /// <summary>
    /// The state is emitted as an event, so HIDE also raises HideEvent and the handler's OnHide.
    /// </summary>
    private void ChangeState(int state)
    {
        m_State = state;
        CallEvent(m_State, AdStateResult.None);
    }

    private void OnClickAfterSkip()
    {
        // Relies on m_Ads set in CallBacksInit. If an ad is available the main panel returns;
        // otherwise emitting REWARD pays the plain reward and hides.
        if (m_Ads.Can)
        {
            m_UI.ShowRewardWindow(m_Ads.Can);
            ChangeState(SHOW);
            return;
        }
        CallEvent(REWARD);
    }

    private void CallEvent(int _event, AdStateResult result = AdStateResult.None)
    {
        Args args = new Args();
        args.Event = _event;
        args.AdResult = result;
        
        if(args.Event == SHOW)
        {
            if(ShowEvent != null)
            {
                ShowEvent();
            }
        }
        else if (args.Event == HIDE)
        {
            if(HideEvent != null)
            {
                HideEvent();
            }
        }

        // NONE (-1) is never forwarded, which also drops the -1 the UI sends for an unknown
        // button.
        if (args.Event != NONE) 
        { 
            if (Events != null) 
            { 
                Events(args); 
            } 
        }
    }

    private void Init()
    {
        InitUI();
    }

    private void OnClickEvent(int _event)
    {
        CallEvent(_event, AdStateResult.None);
    }

    private void InitUI()
    {
        m_UI.ClickEvent += OnClickEvent;
        m_UI.SetCallbackIds(REWARD, ADS_REWARD_CLICK, ADS_SKIP);
        // Custom numeric format with literal spaces as group separators: 1234567 displays as "1
        // 234 567".
        m_UI.SetFormatValue("{0:### ### ###}");
    }

    private void InnerShow(int valueNoAds, int valueWithAds)
    {
        rewardNoAds = valueNoAds;
        rewardWithAds = valueWithAds;
        m_UI.SetValues(valueNoAds, valueWithAds);

        m_UI.SetScreenAndBubble();

        // The ad button gets its available look only when an ad action exists and reports Can.
        m_UI.ShowRewardWindow(m_Ads != null && m_Ads.Can);

        ChangeState(SHOW);
    }

    public struct Args
    {
        public int Event;
        public AdStateResult AdResult;
    }
    private enum State
    {
        Hide = 0,
        Show = 1
    }
}

public class RewardHandler
{
    public Action OnShow { get; set; }
    public Action OnHide { get; set; }

    public Action OnReward { get; set; }
    public Action OnRewardAdsClick { get; set; }
    public Action OnSkipAds { get; set; }
    public Action<AdStateResult> OnRewardAdsGet { get; set; }

    public void Active(bool state)
    {
        if(RewardWindowController.Can)
        {
            RewardWindowController.I.Events -= OnRewardEvent;
            if (state)
            {
                RewardWindowController.I.Events += OnRewardEvent;
            }
        }
    }

    private void OnRewardEvent(RewardWindowController.Args args)
    {
        switch(args.Event)
        {
            case RewardWindowController.SHOW:
                if(OnShow != null)
                {
                    OnShow();
                }
                break;
            case RewardWindowController.HIDE:
                if(OnHide != null)
                {
                    OnHide();
                }
                break;
            case RewardWindowController.REWARD:
                if(OnReward != null)
                {
                    OnReward();
                }
                break;
            case RewardWindowController.ADS_REWARD_CLICK:
                if(OnRewardAdsClick != null)
                {
                    OnRewardAdsClick();
                }
                break;
            case RewardWindowController.ADS_REWARD_GET:
                if(OnRewardAdsGet != null)
                {
                    OnRewardAdsGet(args.AdResult);
                }
                break;
            case RewardWindowController.ADS_SKIP:
                if(OnSkipAds != null)
                {
                    OnSkipAds();
                }
                break;
        }
    }
}
