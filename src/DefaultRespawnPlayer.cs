/*
 * Runs the player's death and respawn sequence as a scene singleton. Start builds a
 * PlayerDeathParameters on TimerController.Instance. On death it slows time and shows the damage
 * panel. After the wait it restores time scale and, by m_TypeRespawn, opens an accept/cancel
 * dialog or takes one branch directly. Both branches fade to black, reset the character, move it
 * to the respawn point and fade back in. The static properties reach the instance only while one
 * exists.
 */
using System;
using UnityEngine;

public class DefaultRespawnPlayer : MonoSingleton<DefaultRespawnPlayer>
{
    [SerializeField] private TempLocalization m_Texts;
    /// <summary>
    /// Keys looked up in m_Texts for the dialog's main, cancel and accept labels.
    /// </summary>
    [SerializeField] private string m_Main = "Main";
    [SerializeField] private string m_Cancel = "Restart";
    [SerializeField] private string m_Accept = "Accept";

    /// <summary>
    /// Time scale held from death until the wait ends; 1 is restored afterwards.
    /// </summary>
    [SerializeField] private float m_TimeScaleOnDeath = 0.5f;
    [SerializeField] private float m_TimeToWaitEndDeath = 3.0f;

    [SerializeField] private float m_TimeForBlackScreen = 1f;

    [SerializeField] private TypeRespawn m_TypeRespawn = TypeRespawn.WithDialog;
    [SerializeField] private bool m_UseBlackScreen = true;
    [SerializeField] private bool m_UseVisualEffect = true;

    public bool UseBlackScreen { get => m_UseBlackScreen; set => m_UseBlackScreen = value; }
    public bool UseVisualEffect { get => m_UseVisualEffect; set => m_UseVisualEffect = value; }
    public TypeRespawn RespawnType { get => m_TypeRespawn; set => m_TypeRespawn = value; }

    /// <summary>
    /// Without an instance the getter returns false and the setter does nothing.
    /// </summary>
    public static bool UseBlackScreenStatic {
        get => (Can && I.UseBlackScreen);

        set {
            if (Can)
                I.UseBlackScreen = value;
        }
    }

    public static bool UseVisualEffectStatic {
        get => (Can && I.UseVisualEffect);

        set {
            if (Can)
                I.UseVisualEffect = value;
        }
    }

    /// <summary>
    /// Returns None when no instance exists; the setter is then ignored.
    /// </summary>
    public static TypeRespawn RespawnTypeStatic {
        get => (Can) ? I.RespawnType : TypeRespawn.None;

        set {
            if (Can)
                I.RespawnType = value;
        }
    }

    [SerializeField] private Transform m_PlayerRespawnPlace;
    [SerializeField] private GameObject m_VisualDamagePanel;


    private UserMessages.UserDialogMessageParams m_DeathParams;
    private PlayerDeathParameters m_PlayerDeathParameters;

    /// <summary>
    /// The accept button is enabled only when an ad can be shown, checked each time the dialog
    /// opens.
    /// </summary>
    private bool IsAccept {
        get {
            return AdGenerator.Static_CanShowAnyAD(true, -1);
        }
    }

    public enum TypeRespawn
    {
        None, WithDialog, Cancel, Accept
    }

    private void Init() {
        m_PlayerDeathParameters = new PlayerDeathParameters(TimerController.Instance);
        m_PlayerDeathParameters.Set(OnDeath, m_TimeToWaitEndDeath, NextActionAfterDeath);

        // Built once, so the text lookups happen once; only isAccept is refreshed per death.
        m_DeathParams = new UserMessages.UserDialogMessageParams() {
            UIParams = new UserMessages.UserMessageUIParams {
                main = m_Texts.Get(m_Main),
                cancel = m_Texts.Get(m_Cancel),
                accept = m_Texts.Get(m_Accept),
                mainSprite = null,
                acceptSprite = MonoSingleton<SpriteData>.I.AdVideoWatch,
            },
            OnAccept = AcceptAction,
            OnCancel = CancelAction
        };
    }

    /// <summary>
    /// Runs as the fade-to-black callback, so the reset and move happen while the screen is black,
    /// then the fade back out starts.
    /// </summary>
    private void OnAcceptAction() {
        SetDefaultState();
        SetOnRespawn();
        ActiveBlackScreen(m_TimeForBlackScreen, null, false);
    }

    private void SetOnRespawn() {
        // A running story mission has put the player at its step's respawn point already.
        if (m_PlayerRespawnPlace != null && !(MiniKostilMissionController.Can && MiniKostilMissionController.I.HaveMission)) {
            Player.Info.TF.position = m_PlayerRespawnPlace.position;
            Player.Info.TF.rotation = m_PlayerRespawnPlace.rotation;
        }
    }

    /// <summary>
    /// Same as the accept path with SetPenalty run first.
    /// </summary>
    private void OnCancelAction() {
        SetPenalty();
        SetDefaultState();
        SetOnRespawn();
        ActiveBlackScreen(m_TimeForBlackScreen, null, false);
    }

    public void SetDefaultState() {
        DefaultRespawn();
        ActiveVisualEffect(false);
        SetScaleTime(1f);
    }

    private void AcceptAction() {
        ActiveBlackScreen(m_TimeForBlackScreen, OnAcceptAction);
    }

    private void CancelAction() {
        ActiveBlackScreen(m_TimeForBlackScreen, OnCancelAction);
    }

    private void SetPenalty() {

    }

    private void DefaultRespawn() {
        CharacterSetDefault();
    }

    private void OnDeath() {
        SetScaleTime(m_TimeScaleOnDeath);
        ActiveVisualEffect(true);
    }

    private void NextActionAfterDeath() {
        SetScaleTime(1f);

        // WithDialog waits for the player's choice, Accept and Cancel skip the dialog, and None
        // leaves the player as is.
        switch (m_TypeRespawn)
        {
            case TypeRespawn.WithDialog:
                ActiveDialogPanel();
                break;
            case TypeRespawn.Accept:
                AcceptAction();
                break;
            case TypeRespawn.Cancel:
                CancelAction();
                break;
            case TypeRespawn.None: default: break;
        }
    }

    /// <summary>
    /// With the black screen off the callback runs at once. With state false, act is not passed on,
    /// so it never runs.
    /// </summary>
    private void ActiveBlackScreen(float time, System.Action act = null, bool state = true) {
        if (m_UseBlackScreen)
            BlackScreenActive(time, act, state);
        else
            act?.Invoke();
    }

    private void ActiveVisualEffect(bool state) {
        if (m_UseVisualEffect)
            ActiveVisualDamagePanel(state);
    }

    private void ActiveVisualDamagePanel(bool state) {
        // Unity null check: a missing or destroyed panel is skipped.
        if (m_VisualDamagePanel)
            m_VisualDamagePanel.SetActive(state);
    }

    private void SetScaleTime(float value) {
        TimeManager.SetScaleTime(value);
    }

    private void ActiveDialogPanel() {
        m_DeathParams.UIParams.isAccept = IsAccept;
        ManagerUserMessages.SetMessage(m_DeathParams);
    }

    private void BlackScreenActive(float time, System.Action act = null, bool state = true) {
        if (state)
            BlackScreen.StaticShow(time, act, true);
        else
            BlackScreen.StaticHide(time, null, true);
    }

    private void CharacterSetDefault() {
        Player.Info.Character.SetDefault(true);
    }

    private void Start() {
        Init();
        // Init must run before these calls so the parameters exist.
        PlayerDeathController.SetDefaultParametersStatic(m_PlayerDeathParameters);
        PlayerDeathController.SetParametersStatic(m_PlayerDeathParameters, false);
    }
}
