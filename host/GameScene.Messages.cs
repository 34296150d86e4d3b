// The start: what the player is told, offered and paid besides the missions: the ATMs with their
// window and floating cooldown timer, the offers, the reward window's sprites and bubble, the
// floating damage labels, the phone, and the sound of the city: ambient zones, townsmen's voices,
// the police siren, and the camera cutscenes are shot with.
using PrilaVan;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScene
{
    // An ATM ahead of the start; the forest's ambient zone, north of z = 20 (the city's covers the
    // rest).
    private static readonly Vector3 AtmPosition = new Vector3(0f, 0f, 12f);
    private static readonly Vector3 ForestCenter = new Vector3(0f, 0f, 110f);

    // Clips that the townsmen's voices (NPC_HumanSoundsData) load untyped, registered under their
    // paths: language, gender, sound, variant and voice.
    public static void RegisterMessagePrefabs()
    {
        foreach (var language in new[] { "Sounds/RUS/Human/", "Sounds/ENG/Human/" })
            foreach (NPC_AI_MGender gender in System.Enum.GetValues(typeof(NPC_AI_MGender)))
                foreach (NPC_HumanSoundList sound in System.Enum.GetValues(typeof(NPC_HumanSoundList)))
                    for (int variant = 1; variant <= 2; variant++)
                        for (int voice = 1; voice <= 3; voice++)
                        {
                            string path = language + gender + "/" + sound + "_var" + variant + "_voice" + voice;
                            Resources.Register(path, Resources.Load<AudioClip>(path));
                        }

        // Prefab/TakenFlyView: a floating label (text and icon).
        var fly = new GameObject("TakenFlyView", typeof(RectTransform));
        UiChild<Text>(fly, "Text");
        UiChild<Image>(fly, "Icon");
        Resources.Register("Prefab/TakenFlyView", fly.AddComponent<UITakenFlyView>().gameObject);
    }

    private static void BuildMessagesAndSound(Canvas canvas, UIPausePanel pause)
    {
        var root = new GameObject("MessagesAndSound");
        var ui = canvas.gameObject;
        BuildAtms(root, pause.gameObject);

        // The UI pool: one prefab per entry id, each made under its parent.
        var worldUi = Child(root, "WorldCanvas");
        worldUi.AddComponent<Canvas>();
        Set(Child(root, "UIPool").AddComponent<UIPoolWrapper>(), "m_PrefabsInfo", new[]
        {
            Nested(typeof(UIPoolWrapper), "Node", "ID", 0, "Prefab", AtmTimer(), "Parent", worldUi.transform),
        });

        Set(Child(root, "TakenFlyViews").AddComponent<ManagerTakenFlyView>(), "m_ParentTakenFlyView", UiChild(ui, "TakenFlyViews").transform);
        Set(Child(root, "DamageLabels").AddComponent<HandlerDamageForUnitByPlayer>(), "m_UseFly", true);

        Child(root, "MobilePhone").AddComponent<MobilePhoneControl>();
        var phone = UiChild<MobilePhoneUI>(ui, "MobilePhone");
        var ring = phone.gameObject.AddComponent<AudioSource>();
        ring.clip = Resources.Load<AudioClip>("Sounds/Phone/Ring");
        ring.playOnAwake = false;
        phone.MobilePhonePanel = UiChild(phone.gameObject, "Panel");
        phone.CallerNameText = UiChild<Text>(phone.MobilePhonePanel, "CallerName");
        phone.Buttons = Spread(Buttons(phone.MobilePhonePanel, "Buttons", 2));

        // Ambient sound, kept with the player's controller that it follows in and out of cars: the
        // clip of each zone (City, Forest), and the zones round the player.
        Set(Child(Object.FindObjectOfType<PlayerController>().gameObject, "EnvironmentSound").AddComponent<EnvironmentSoundComponent>(), "m_AmbientSoundsClip",
            new[] { Resources.Load<AudioClip>("Sounds/Ambient/City"), Resources.Load<AudioClip>("Sounds/Ambient/Forest") });
        Set(Child(root, "EnvironmentSoundZones").AddComponent<EnvironmentSoundZonesController>(), "m_Zones", new[]
        {
            new EnvironmentSoundZonesController.EnvironmentSoundZonesContainer { Zone = EnvironmentSoundComponent.AmbientSoundZone.City, Center = Vector3.zero, Size = new Vector3(400f, 100f, 400f) },
            new EnvironmentSoundZonesController.EnvironmentSoundZonesContainer { Zone = EnvironmentSoundComponent.AmbientSoundZone.Forest, Center = ForestCenter, Size = new Vector3(400f, 100f, 180f) },
        });

        // The police siren, which the first star starts.
        var siren = Object.FindObjectOfType<SoundPolice>();
        var source = SerializedFields.Get<AudioSource>(siren, "source");
        source.clip = Resources.Load<AudioClip>("Sounds/Police/Siren");
        source.loop = true;
        source.playOnAwake = false;

        // The camera cutscenes are shot with (their bubbles are placed on its screen), off until used.
        var cutscene = Child(root, "CutSceneCamera").AddComponent<Camera>();
        cutscene.enabled = false;
        Set(cutscene.gameObject.AddComponent<CutSceneCamera>(), "m_Camera", cutscene);
    }

    // The ATM controller with its window (in the pause menu), the storages that ATMs register in,
    // and one ATM, registered as "B_1".
    private static void BuildAtms(GameObject root, GameObject menu)
    {
        Child(root, "SpecialObjects").AddComponent<SpecialObjectsStorage>();
        Child(root, "Automats").AddComponent<AutomatsWrapperStorage>();
        var window = UiChild<ATMsUI>(menu, "ATMWindow");
        Set(window, "m_Buttons", Spread(Buttons(window.gameObject, "Buttons", 3)));
        Set(window, "m_CloseButton", Buttons(window.gameObject, "Close", 1));
        var screens = SerializedFields.Get(Wire(window), "m_Screens");
        foreach (var screen in new[] { "m_WatchScr", "m_CoolDownScr", "m_SkipScr", "m_NotLoadedScr" })
            Set(screens, screen, UiChild(window.gameObject, screen.Substring(2)));
        Set(Child(root, "ATMs").AddComponent<ATMsController>(), "m_UI", window);

        var atm = new GameObject("ATM");
        atm.transform.position = AtmPosition;
        var register = atm.AddComponent<SpecialObjectRegister>();
        Set(register, "m_RegisterName", "B_1");
        var map = atm.AddComponent<GameMaps.MappedObject>();
        map.Sprite = new Sprite();
        var receiver = atm.AddComponent<ATMsReceiver>();
        Set(register, "m_ExternalRegistration", receiver);
        // As tall as the doors' zones: the fists' trigger (see BuildPlayer), whose bottom is at 1 m, stays inside.
        Set(receiver, "m_TriggerZone", Zone(atm, "Zone", Vector3.zero, new Vector3(2f, 3f, 2f)));
        Set(receiver, "m_ScreenAvailable", Child(atm, "ScreenAvailable"));
        Set(receiver, "m_ScreenUnavailable", Child(atm, "ScreenUnavailable"));
        Set(receiver, "m_ActiveIcon", new Sprite());
        Set(receiver, "m_DeactiveIcon", new Sprite());
        var point = Child(atm, "UIPoint");
        point.transform.localPosition = new Vector3(0f, 2.5f, 0f);
        Set(receiver, "m_UIPoint", point.transform);
    }

    // UI pool entry 0: the floating cooldown timer over an ATM (its first element holds the text).
    private static GameObject AtmTimer()
    {
        var timer = UiChild<UIUniversalContainer>(new GameObject("AtmTimerHolder"), "AtmTimer");
        timer.GO = timer.gameObject;
        timer.TF = timer.transform;
        timer.Elements = new[] { UiChild<Text>(timer.gameObject, "Time").gameObject };
        return Resources.AsPrefab(timer.gameObject);
    }

    // The offer window (in the pause menu), one container per offer type with its accept text and
    // buttons (cancel, accept, exit), and the controller that offers when health, armour or ammo run
    // low, the car burns or the police close in; armour and ammo are offered by a hint.
    private static UserMessages.UIUserOfferMessage OfferMessage(GameObject missions, GameObject menu, UserMessages.UIUserDialogMessage hint)
    {
        var panel = UiChild<UserMessages.UIUserOfferMessage>(menu, "OfferMessage");
        Set(panel, "m_TypeMessage", UserMessages.TypeUserMessage.Offer);
        var types = (UserMessages.TypeOffer[])System.Enum.GetValues(typeof(UserMessages.TypeOffer));
        var offers = new object[types.Length - 1];
        for (int i = 0; i < offers.Length; i++)
        {
            var offer = Wire(UiChild<UIOffer>(panel.gameObject, types[i].ToString()));
            offers[i] = Nested(typeof(UserMessages.UIUserOfferMessage), "OfferContainer", "Type", types[i], "Offer", offer,
                "Buttons", Spread(Buttons(offer.gameObject, "Buttons", 3)));
        }
        Set(panel, "Offers", offers);

        var controller = Child(missions, "Offers").AddComponent<ControllerOfferEvents>();
        Set(controller, "UIUserHintMessagePanel", hint);
        Set(controller, "m_MsgTypeChangeArmor", UserMessages.TypeUserMessage.Hint);
        Set(controller, "m_MsgTypeChangeAmmo", UserMessages.TypeUserMessage.Hint);
        return panel;
    }

    // The reward window (in the pause menu): its buttons (reward, reward with an ad, skip), the ads
    // button and coin sprites (with ads, without), and the screen with the bubble it shows.
    private static RewardWindowUI RewardWindow(GameObject menu)
    {
        var window = Wire(UiChild<RewardWindowUI>(menu, "RewardWindow"));
        Spread(SerializedFields.Get<UIPointerDownUpElements>(window, "m_Buttons"));
        Set(window, "m_AdsButtonSprites", new[] { new Sprite(), new Sprite(), new Sprite(), new Sprite() });
        var bubbles = SerializedFields.Get(window, "m_Screens");
        var bubble = bubbles.GetType();
        Set(bubbles, "m_ScreensParameters", new[] { Nested(bubble, "BubbleOnScreenParameters", "Name", "Screen0", "ScreenSprite", new Sprite(),
            "Position", UiChild(window.gameObject, "BubblePosition").transform, "UseUniversalDescription", true) });
        var text = Nested(bubble, "RuEnDescription");
        Set(text, "RU", "Отличная работа!");
        Set(text, "EN", "Great job!");
        Set(bubbles, "m_UniversalDescriptions", new[] { text });
        return window;
    }

    // A panel kept hidden until it is shown.
    private static T Hidden<T>(T panel) where T : Component
    {
        panel.gameObject.SetActive(false);
        return panel;
    }

    // Lays out a group's press areas in a row, 100×60 each, 120 apart, as a window holds them.
    private static UIPointerDownUpElements Spread(UIPointerDownUpElements buttons)
    {
        for (int i = 0; i < buttons.transform.childCount; i++)
        {
            var rect = (RectTransform)buttons.transform.GetChild(i);
            rect.sizeDelta = new Vector2(100f, 60f);
            rect.localPosition = new Vector3(120f * i, 0f, 0f);
        }
        return buttons;
    }
}
