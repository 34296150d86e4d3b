/*
 * Pauses the game, audio, timers and dialogs when the application loses focus or an ad starts, and
 * restores them when an ad closes, broadcasting each change through the static ChangeFocus event
 * with an option code. One live instance is kept in I, and the static helpers forward to it only
 * while it exists. The pause state from before a deep pause is kept in isLastPaused and restored
 * on resume.
 */
using System;
using UnityEngine;
using Advertising;

public class ControllerFocusApplication : MonoBehaviour
{
    [SerializeField]
    bool m_IgnoreEditor;

    public const int NothingOption = -1;
    public const int AdvertOption = 1;
    public const int OnClickOption = 2;

    #region ПеременныеКласса

    //выходили ли мы из игры
    bool isLastPaused;
    /// <summary>
    /// True while a deep pause from focus loss is in force; stops a second loss from pausing again
    /// and overwriting isLastPaused with the already paused state.
    /// </summary>
    bool focus;
    bool isEditor;

    int m_JoystickState;
    /// <summary>
    /// Set when an ad begins so the later regain of focus resumes the game and reports
    /// AdvertOption.
    /// </summary>
    bool AdFocus;

    static ControllerFocusApplication I;
    #endregion ПеременныеКласса

    public static event Action<FocusState, int> ChangeFocus;

    public static void CallChangeFocus(FocusState state, int options = NothingOption)
    {
        if (ChangeFocus != null)
        {
            ChangeFocus(state, options);
        }
    }

    public static bool Can
    {
        get
        {
            return I != null && I.gameObject != null;
        }
    }
    #region СобытияФокусировки

    /// <summary>
    /// Событие потери фокуса игрой
    /// </summary>
    void OnApplicationFocus(bool focusStatus)
    {
        if (isEditor && !m_IgnoreEditor)
        {
            return; 
        }

        //Приложение выпало из фокуса
        if (!focusStatus)
        {
            if (!focus)
            {
                focus = true;

                DeepPause();
            }

            CallChangeFocus(FocusState.UnFocus);
        }
        //Приложение снова в фокусе
        else
        {
            // Only an ad-driven regain undoes the deep pause here; a plain regain just reports
            // Focus.
            if (AdFocus)
            {
                AdFocus = false;

                UnDeepPause();

                CallChangeFocus(FocusState.Focus, AdvertOption);
            }
            else
            {
                CallChangeFocus(FocusState.Focus);
            }
        }
    }

    #endregion СобытияФокусировки
    public static void Static_DeepPause()
    {
        if (Can)
        {
            I.DeepPause();
        }
    }

    public static void Static_UnDeepPause()
    {
        if (Can)
        {
            I.UnDeepPause();
        }
    }

    public static void Static_ManualFocus(bool state)
    {
        if (Can)
        {
            I.OnApplicationFocus(state);
        }
    }

    #region МетодыАссетов
    /// <summary>
    /// Событие создания объекта в сцене
    /// </summary>
    void Awake()
    {
        if (I != null)
        {
            EditorDebugError.DublicateScript(GetType(), I.gameObject, gameObject, false);
            Destroy(this);
            return;
        }

        I = this;
    }


    /// <summary>
    /// Событие переключения сцены или перезапуска игры
    /// </summary>
    void Start()
    {
        InitAdCernel.GetAdvertCernel.ChangeState += OnShowAd;

        GameController.SetPause += OnSetPause;
    }

    void OnDestroy()
    {
        // The live instance's clearing of the static event drops every subscriber, including those
        // from other objects; a destroyed duplicate leaves it.
        if (I == this)
        {
            ChangeFocus = null;
        }
        InitAdCernel.GetAdvertCernel.ChangeState -= OnShowAd;
        GameController.SetPause -= OnSetPause;
    }

    /// <summary>
    /// Событие активирования родительского объекта
    /// </summary>
    void OnEnable()
    {
    }
    /// <summary>
    /// Событие деактивирования родительского объекта
    /// </summary>
    void OnDisable()
    {
    }
    #endregion МетодыАссетов

    /// <summary>
    /// m_IsDeepPause is set after GameController.Pause(true), so a SetPause raised by that call
    /// cannot overwrite the saved state; UnDeepPause clears it before restoring for the same
    /// reason.
    /// </summary>
    void DeepPause()
    {
        isLastPaused = GameController.Paused;

        GameController.Pause(true);

        AudioController.DeepPause(true);

        TimerController.Instance.DeepPauseTimers(true);

        DialogViewer.I.DeepPaused = true;

        m_IsDeepPause = true;
    }


    void UnDeepPause()
    {
        m_IsDeepPause = false;

        AudioController.DeepPause(false);

        TimerController.Instance.DeepPauseTimers(false);

        GameController.Pause(isLastPaused);

        DialogViewer.I.DeepPaused = false;

        focus = false;

        AdFocus = false;
    }

    bool m_IsDeepPause;//на паузе, выходили из игры

    /// <summary>
    /// A pause change made during a deep pause is recorded, so SetPause(false) meanwhile makes
    /// UnDeepPause call Pause(false).
    /// </summary>
    void OnSetPause(bool value)
    {
        if(m_IsDeepPause)
        {
            isLastPaused = value;
        }
    }

    void OnShowAd(AdvertStateInfo stateInfo)
    {
        if (stateInfo.StateAdvert == StateAdvert.Begin)
        {
            AdFocus = true;
            OnApplicationFocus(false);
        }
        else if (stateInfo.StateAdvert == StateAdvert.Closed)
        {
            OnApplicationFocus(true);
        }
    }
}
