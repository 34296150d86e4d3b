// The start: the Canvas with GameMenu, the HUD (UIGamePanel), the pause menu (UIPausePanel) and its
// panels, and the look pad and stick the player is steered with.
using System;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScene
{
    /// <summary>
    /// Builds the canvas root with its GameMenu, look pad and joystick, then both panels, and hands
    /// back the HUD and pause panel through the out parameters as well as returning the canvas.
    /// Each string given to Set is a field name on its target, so renaming such a field means
    /// changing the string here too.
    /// </summary>
    private static Canvas BuildCanvas(out UIGamePanel hud, out UIPausePanel pause)
    {
        var canvasGo = new GameObject("Canvas", typeof(RectTransform));
        var canvas = canvasGo.AddComponent<Canvas>();
        canvas.worldCamera = Camera.main;
        var scaler = canvasGo.AddComponent<CanvasScaler>();
        var menu = canvasGo.AddComponent<GameMenu>();
        menu.CanvasRoot = canvasGo.GetComponent<RectTransform>();
        menu.Canvas = canvas;

        var pad = UiChild<TouchPad>(canvasGo, "TouchPad");
        Set(pad, "TouchAreas", new[] { UiChild(canvasGo, "LookArea"), UiChild(canvasGo, "LookAreaCar") });
        var stick = UiChild<MobileJoystick>(canvasGo, "Joystick");
        Set(stick, "CurrentCanvas", scaler);
        var outer = UiChild<Image>(stick.gameObject, "Outer").gameObject;
        Set(stick, "RectOuterStick", outer);
        Set(stick, "rectInnerStick", UiChild<Image>(outer, "Inner").gameObject);
        Set(stick, "TouchArea", UiChild(canvasGo, "JoystickArea"));

        // The pause panel is built before the HUD because BuildGamePanel takes its InfoGame from
        // the pause panel's children, and in the other order that lookup would find nothing.
        pause = BuildPausePanel(canvasGo);
        hud = BuildGamePanel(canvasGo, pad, pause);
        Set(menu, "PausePanel", pause);
        Set(menu, "GamePanel", hud);
        return canvas;
    }

    /// <summary>
    /// Each sub-panel is put together from named children and then passed through Wire. Wire leaves
    /// the references set here alone and makes children only for widget fields that are still
    /// empty. The panel itself is wired last for the same reason.
    /// </summary>
    private static UIGamePanel BuildGamePanel(GameObject canvas, TouchPad pad, UIPausePanel pause)
    {
        var panel = UiChild<UIGamePanel>(canvas, "GamePanel");
        var go = panel.gameObject;
        panel.Car = UiChild(go, "Car");
        panel.Char = UiChild(go, "Char");
        panel.CEB = UiChild<Image>(go, "CarEnterButton").gameObject.AddComponent<CarEnterButton>();
        var attack = UiChild<ButtonAttack>(panel.Char, "AttackButton");
        // Two press areas, matching the two IDs set just below; Buttons places them 100 units
        // apart, at x -50 and 50.
        attack.Button = Buttons(attack.gameObject, "Areas", 2);
        Set(attack.Button, "m_ReportReleaseOnHide", true);
        Set(attack, "IDs", new[] { 0, 1 });
        panel.AttackButton = attack;
        panel.LookTouchPad = pad;
        panel.UISniperRiflePanel = Wire(UiChild<SniperRifleUI>(panel.Char, "SniperRiflePanel"));
        var target = UiChild<UITargetInfo>(panel.Char, "TargetInfo");
        target.InfoBar = Wire(UiChild<UITargetInfoBar>(target.gameObject, "Bar"));
        target.AimBar = UiChild<Image>(target.gameObject, "AimBar").gameObject.AddComponent<UIAimChange>();
        panel.UITargetInfo = target;
        // Passing true lets GetComponentInChildren find the control even while the pause panel or
        // its InfoGame child is inactive.
        panel.InfoGame = pause.GetComponentInChildren<TabButtonsControl>(true);

        var bars = UiChild<InfoBar>(go, "InfoBars");
        // The cast to UISlider needs UIImageSliderSmooth to derive from it, or it throws. When it
        // does, Widget also gives the new child the Slider it drives and wires its other widget
        // fields.
        bars.HealthSlider = (UISlider)Widget(bars.gameObject, "HealthSlider", typeof(UIImageSliderSmooth));
        bars.ArmorSlider = (UISlider)Widget(bars.gameObject, "ArmorSlider", typeof(UIImageSliderSmooth));
        bars.PoliceStars = UiChild<UIPoliceStars>(bars.gameObject, "PoliceStars");
        Set(bars.PoliceStars, "m_Images", Images(bars.PoliceStars.gameObject, "Star", 5));
        Set(bars.PoliceStars, "m_On", new Sprite { name = "StarOn" });
        Set(bars.PoliceStars, "m_Off", new Sprite { name = "StarOff" });
        panel.InfoBars = Wire(bars);
        // A burst at the end of the health or armour bar when it drops.
        var particles = UiChild<InfoBarParticles>(go, "BarParticles");
        // One entry per bar type, each pointing at its own ParticleSystem on a Health or Armor
        // child of the particles object.
        Set(particles, "m_Effects", new[]
        {
            Nested(typeof(InfoBarParticles), "BarEffect", "Type", InfoBarParticles.BarType.Health, "Effect", Child(particles.gameObject, "Health").AddComponent<ParticleSystem>()),
            Nested(typeof(InfoBarParticles), "BarEffect", "Type", InfoBarParticles.BarType.Armor, "Effect", Child(particles.gameObject, "Armor").AddComponent<ParticleSystem>()),
        });
        panel.BarParticles = particles;

        var packages = UiChild<UIPanelPackage>(go, "Packages");
        // Buttons and Elements both take PackagesControl.CountTypePackages entries, so the press
        // area Button i and the slot Package i share index i.
        packages.Buttons = Buttons(packages.gameObject, "Buttons", PackagesControl.CountTypePackages);
        packages.Elements = new UIPanelPackage.PackageContainer[PackagesControl.CountTypePackages];
        for (int i = 0; i < packages.Elements.Length; i++)
        {
            var slot = UiChild(packages.gameObject, "Package" + i);
            packages.Elements[i] = new UIPanelPackage.PackageContainer
            {
                GO = slot,
                CountText = UiChild<Text>(slot, "Count"),
                IconImage = UiChild<Image>(slot, "Icon"),
            };
        }
        panel.PackagesPanel = packages;
        panel.UIChooseWeapon = Wire(UiChild<UIPanelChooseWeaponInGame>(panel.Char, "ChooseWeapon"));
        return Wire(panel);
    }

    // The pause menu and the panels it stacks (each an IPanelElementUI among its children).
    private static UIPausePanel BuildPausePanel(GameObject canvas)
    {
        var pause = UiChild<UIPausePanel>(canvas, "PausePanel");
        var go = pause.gameObject;

        // BuildGamePanel later fetches this tab control as the HUD's InfoGame; it has a single
        // tab, MapTab, which shows the Map child.
        var info = UiChild<TabButtonsControl>(go, "InfoGame");
        var tab = UiChild<Image>(info.gameObject, "MapTab").gameObject.AddComponent<TabButton>();
        tab.Panel = UiChild(info.gameObject, "Map");
        info.TabButtons = new[] { tab };
        info.Back = UiChild<Image>(info.gameObject, "Back");

        pause.GemsPanel = Wire(UiChild<UIGemsPanel>(go, "GemsPanel"));
        return pause;
    }

    // ---- widgets ----

    // What a UI prefab's references point at: plain objects, images, texts, sliders, scroll views,
    // press areas, labels and bars, and the pause menu's top panel.
    private static readonly Type[] Widgets =
    {
        typeof(GameObject), typeof(RectTransform), typeof(Image), typeof(Text), typeof(Slider), typeof(ScrollRect),
        typeof(UIPointerDownUpElements), typeof(UILabel), typeof(UISlider), typeof(PauseTopPanelSettings),
    };

    // Sets each serialized widget reference of a UI component that is still empty to a new child
    // of that kind named after the field, as the panel's prefab holds it; the game's own widgets
    // made so are wired the same way.
    private static T Wire<T>(T target) where T : Component
    {
        return Wire(target, target.gameObject);
    }

    // The same for a [Serializable] part of a component, its widgets made under parent.
    private static T Wire<T>(T target, GameObject parent)
    {
        // DeclaredOnly, together with the walk up BaseType, reaches private [SerializeField]
        // fields of base classes that GetFields on the derived type alone would miss. The walk
        // stops at MonoBehaviour for a component, or at object for a plain [Serializable] part.
        const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        for (var t = target.GetType(); t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
            foreach (var f in t.GetFields(flags))
            {
                // Keeps only fields Unity would serialize. Readonly and [NonSerialized] fields are
                // skipped, and a non-public field needs [SerializeField].
                if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false))) continue;
                // Only fields of a widget type that are still unset get a child, so a value
                // assigned before Wire is kept; the new child takes the field's name.
                if (!Array.Exists(Widgets, w => w.IsAssignableFrom(f.FieldType)) || f.GetValue(target) as UnityEngine.Object != null) continue;
                SerializedFields.Set(target, f.Name, Widget(parent, f.Name, f.FieldType));
            }
        return target;
    }

    /// <summary>
    /// A GameObject field gets the bare child and a RectTransform field its transform. A press-area
    /// group always gets four buttons, and any other type is added as a component on a new child.
    /// </summary>
    private static UnityEngine.Object Widget(GameObject parent, string name, Type type)
    {
        if (type == typeof(GameObject)) return UiChild(parent, name);
        if (type == typeof(RectTransform)) return UiChild(parent, name).transform;
        if (type == typeof(UIPointerDownUpElements)) return Buttons(parent, name, 4);
        var widget = UiChild(parent, name).AddComponent(type);
        // The Slider or Text is attached before the recursion below, so Wire finds the Slider or
        // Label field already filled and makes no separate child for it.
        if (widget is UISlider bar) bar.Slider = widget.gameObject.AddComponent<Slider>();
        if (widget is UILabel label) label.Label = widget.gameObject.AddComponent<Text>();
        // Components from UILabel's assembly go through Wire in turn, each getting its own
        // children until no empty widget field is left; engine components such as Image or Text
        // are returned as they are.
        return type.Assembly == typeof(UILabel).Assembly ? Wire(widget) : widget;
    }

    private const float ButtonSize = 100f;

    // A group of press areas, each with a trigger and a visual image.
    private static UIPointerDownUpElements Buttons(GameObject parent, string name, int count)
    {
        var buttons = UiChild<UIPointerDownUpElements>(parent, name);
        var elements = new UIPointerDownUpElements.Element[count];
        for (int i = 0; i < count; i++)
        {
            var trigger = UiChild<Image>(buttons.gameObject, "Button" + i);
            // Side by side, each in its own place.
            trigger.rectTransform.anchoredPosition = new Vector2(ButtonSize * (i - (count - 1) / 2f), 0f);
            // At 90 units each, neighbouring areas 100 apart leave a 10-unit gap.
            trigger.rectTransform.sizeDelta = new Vector2(ButtonSize * 0.9f, ButtonSize * 0.9f);
            elements[i] = new UIPointerDownUpElements.Element { Trigger = trigger, Visual = UiChild<Image>(trigger.gameObject, "Icon") };
        }
        Set(buttons, "m_Elements", elements);
        // The group is as wide as its areas, for example 300 by 100 for three.
        buttons.GetComponent<RectTransform>().sizeDelta = new Vector2(ButtonSize * count, ButtonSize);
        return buttons;
    }

    /// <summary>
    /// The children are named name plus index, for example Star0 to Star4 for the police stars, and
    /// the array keeps that order.
    /// </summary>
    private static Image[] Images(GameObject parent, string name, int count)
    {
        var images = new Image[count];
        for (int i = 0; i < count; i++) images[i] = UiChild<Image>(parent, name + i);
        return images;
    }
}
