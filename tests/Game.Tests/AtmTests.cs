using PrilaVan;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class AtmTests : GameTest
{
    private static readonly Vector3 AtmPosition = new Vector3(100f, 0f, 0f);

    private GameObject m_Player;
    private ATMsUI m_UI;
    private UIPointerDownUpElements m_WatchButton;
    private GameObject m_Zone;

    [Fact]
    public void FinishedAdAtTheAtmPaysTheRewardAndStartsTheCooldown()
    {
        AdGenerator.SetNextResultForTest(AdStateResult.Finish);
        BuildAtm();
        EngineLoop.Run(35);
        StaticData.PD.Money = 100;
        Assert.True(m_Zone.activeSelf);

        WalkTo(AtmPosition);
        Assert.True(m_UI.IsActive);
        Press(m_WatchButton);

        Assert.Equal(5100, StaticData.PD.Money);
        Assert.False(m_UI.IsActive);
        Assert.False(m_Zone.activeSelf);
        // Away from the ATM the cooldown (3 s here) runs out and the ATM can be used again.
        WalkTo(Vector3.zero);
        EngineLoop.Run(5 * 30);
        Assert.True(m_Zone.activeSelf);
        Assert.Equal(5100, StaticData.PD.Money);
    }

    [Fact]
    public void WithoutAnAdTheAtmStaysClosedAndPaysNothing()
    {
        BuildAtm();
        EngineLoop.Run(35);
        StaticData.PD.Money = 100;
        Assert.False(m_Zone.activeSelf);

        WalkTo(AtmPosition);
        Assert.False(m_UI.IsActive);
        // Even a watch request that gets through finds no ad to show.
        m_WatchButton.Click(0, false);
        Assert.Equal(100, StaticData.PD.Money);
    }

    [Fact]
    public void SkippedAdPaysNothingAndKeepsTheAtmOpen()
    {
        AdGenerator.SetNextResultForTest(AdStateResult.Skip);
        BuildAtm();
        EngineLoop.Run(35);
        StaticData.PD.Money = 100;
        WalkTo(AtmPosition);
        Press(m_WatchButton);

        Assert.Equal(100, StaticData.PD.Money);
        Assert.True(m_UI.IsActive);
        Assert.True(m_Zone.activeSelf);
    }

    /// <summary>
    /// The ATM controller with its window, one ATM at AtmPosition with its trigger zone, and the
    /// player away from it. The player's controller only keeps the money here, so it stays
    /// disabled (no input rig).
    /// </summary>
    private void BuildAtm()
    {
        ATMsReceiver atm = null;
        EngineLoop.Build(() =>
        {
            m_Player = new GameObject("Player");
            m_Player.tag = "Player";
            m_Player.AddComponent<Rigidbody>();
            m_Player.AddComponent<CapsuleCollider>();
            var info = m_Player.AddComponent<CharacterInfo>();
            m_Player.AddComponent<Player>();
            var controller = new GameObject("PlayerController").AddComponent<PlayerController>();
            controller.PlayerTarget = info;
            controller.enabled = false;

            m_UI = new GameObject("ATMsUI").AddComponent<ATMsUI>();
            m_WatchButton = Button("Buttons", m_UI.transform);
            SerializedFields.Set(m_UI, "m_Buttons", m_WatchButton);
            SerializedFields.Set(m_UI, "m_CloseButton", Button("Close", m_UI.transform));
            SerializedFields.Set(m_UI, "m_MoneyText", m_UI.gameObject.AddComponent<Text>());
            SerializedFields.Set(m_UI, "m_TimerText", new GameObject("Timer").AddComponent<Text>());
            object screens = SerializedFields.Get(m_UI, "m_Screens");
            foreach (var screen in new[] { "m_WatchScr", "m_CoolDownScr", "m_SkipScr", "m_NotLoadedScr" })
                SerializedFields.Set(screens, screen, new GameObject(screen));
            m_UI.gameObject.SetActive(false);

            var atms = new GameObject("ATMsController").AddComponent<ATMsController>();
            SerializedFields.Set(atms, "m_UI", m_UI);
            SerializedFields.Set(atms, "m_TimeForAvailableAds", 3f);

            atm = new GameObject("ATM").AddComponent<ATMsReceiver>();
            atm.transform.position = AtmPosition;
            m_Zone = new GameObject("Zone");
            m_Zone.transform.SetParent(atm.transform, false);
            m_Zone.AddComponent<BoxCollider>().isTrigger = true;
            SerializedFields.Set(atm, "m_TriggerZone", m_Zone.AddComponent<TriggerZone>());
            SerializedFields.Set(atm, "m_UIPoint", atm.transform);
        });
        atm.SetID("ATM_1");
    }

    private void WalkTo(Vector3 position)
    {
        m_Player.transform.position = position;
        EngineLoop.Step();
    }

    private static UIPointerDownUpElements Button(string name, Transform parent)
    {
        var trigger = new GameObject(name + "Trigger", typeof(RectTransform)).AddComponent<Image>();
        var button = new GameObject(name).AddComponent<UIPointerDownUpElements>();
        button.transform.SetParent(parent, false);
        SerializedFields.Set(button, "m_Elements", new[] { new UIPointerDownUpElements.Element { Trigger = trigger } });
        return button;
    }

    private static void Press(UIPointerDownUpElements button)
    {
        var at = new PointerEventData(null) { position = Vector2.zero };
        ExecuteEvents.Execute(button.gameObject, at, ExecuteEvents.pointerDownHandler);
        ExecuteEvents.Execute(button.gameObject, at, ExecuteEvents.pointerUpHandler);
    }
}
