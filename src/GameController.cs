/*
 * Scene-level game control. Awake resets logging, time scale and pause; Start clears the ad state
 * and may open the promo browser. OnDestroy resets global unit events, and quitting saves data.
 * The static Pause and RESTART serve the rest of the game.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GameController : MonoBehaviour
{
    [Serializable]
    private class Promo
    {
        public void Show()
        {
            if (!PromoSDK.IsOneShot)
            {
                if (PromoSDK.IsCanOpen)
                {
                    // Subscribes before opening so the close notification is caught; the handler
                    // unsubscribes itself when state is false.
                    PromoSDK.BrowserActive += OnBrowserActive;
                    PromoSDK.OpenBrowser("Begin Loading");
                }
            }
        }

        private void OnBrowserActive(bool state)
        {
            if (!state)
            {
                PromoSDK.BrowserActive -= OnBrowserActive;
            }
            Debug.LogError("Тут был ручная потеря фокуса для промо. На IOS может сломаться");
        }
    }

    [SerializeField]
    private bool DebugLog = true;
    [SerializeField]
    private bool m_ShowPromoOnStart = true;

    Promo m_Promo = new Promo();

    public static bool Paused = false;
    public static Action<bool> SetPause;

    private void Awake()
    {
        // Logging follows DebugLog at scene start.
        Debug.unityLogger.logEnabled = DebugLog;
        TimeManager.SetScaleTime(1f);
        Paused = false;
    }

    void Start()
    {
        Advertising.InitAdCernel.GetAdvertCernel.Clear();

        if (m_ShowPromoOnStart)
        {
            m_Promo.Show();
        }
    }

    private void OnDestroy()
    {
        UnitStaticEvents.ResetGlobalEvents();
    }

    private void OnValidate()
    {
        DebugEnabled();
    }

    private void OnApplicationQuit()
    {
        SaveDataController.SaveData();
    }

    public static void Pause(bool state)
    {
        // Repeat calls with the current state do nothing, so listeners are told only about real
        // changes.
        if (Paused == state)
        {
            return;
        }

        Paused = state;
        TimeManager.Pause(state);
        AudioController.Pause(state);

        // Listeners run after time and audio have already changed.
        if (SetPause != null)
        {
            SetPause(state);
        }
    }

    public static void RESTART()
    {
        SaveDataController.SaveData();
        // Data is saved first. The panel prefab is then loaded from Resources and parented under
        // the menu canvas, keeping its local layout (false). Finally, scene build index 2 is
        // loaded asynchronously.
        var go = Instantiate(Resources.Load("UI/LoadingPanel", typeof(GameObject))) as GameObject;
        go.transform.SetParent(MonoSingleton<GameMenu>.I.CanvasRoot, false);
        go.GetComponent<UIPanelLoading>().StartLoading(SceneLoadAnalytics.SceneLoadAsync(2), true, true);
    }

    private void DebugEnabled()
    {
        // Runs in the editor on inspector changes. With DebugLog off, it turns logging on just to
        // warn, and logging stays on until Awake sets it back.
        if (!DebugLog)
        {
            Debug.unityLogger.logEnabled = true;
            Debug.LogError("DebugLog is inactive");
        }
    }
}
