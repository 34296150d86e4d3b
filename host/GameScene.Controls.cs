// The start: the player's controls as the HUD lays them out on a 1280×720 screen (stick, look pads,
// attack areas, button groups), the look sensitivities, the hit effects, the aim's target info,
// and the pause menu's weapon buttons.
using UnityEngine;
using UnityEngine.UI;

public static partial class GameScene
{
    private static void BuildControls(UIGamePanel hud, UIPausePanel pause, FreeLookCam cameraRig)
    {
        // The canvas covers the screen; its children are placed in screen pixels.
        var canvas = hud.transform.parent;
        Place(canvas, 640f, 360f, Screen.width, Screen.height);

        // Left: the stick's area, the stick (ring 200, knob 50) and the left attack area that
        // stops it. Right: the look pads, the attack area a look touch starts in, the buttons.
        Place(canvas.Find("JoystickArea"), 280f, 240f, 560f, 480f);
        var stick = canvas.Find("Joystick");
        Place(stick, 200f, 200f, 200f, 200f);
        Place(stick.Find("Outer"), 200f, 200f, 200f, 200f);
        Place(stick.Find("Outer/Inner"), 200f, 200f, 50f, 50f);
        Place(canvas.Find("LookArea"), 920f, 310f, 720f, 620f);
        Place(canvas.Find("LookAreaCar"), 920f, 310f, 720f, 620f);
        var attack = hud.AttackButton.Button.transform;
        Place(attack.Find("Button0"), 1160f, 160f, 160f, 160f);
        Place(attack.Find("Button1"), 90f, 420f, 120f, 120f);
        Place(hud.ButtonsCharControl.transform, 1080f, 360f, 400f, 100f);
        Place(hud.UIChooseWeapon.ButtonsChooseWeapon.transform, 640f, 660f, 300f, 100f);
        Place(hud.ButtonCar.transform, 1200f, 500f, 100f, 100f);
        Place(hud.ButtonMiniMap.transform, 110f, 610f, 100f, 100f);

        var settings = new GameObject("Sensitivity").AddComponent<Sensitivity>();
        Set(settings, "lookSensitivityX", new FloatValue { Value = 1f, Min = 0.2f, Max = 3f });
        Set(settings, "lookSensitivityY", new FloatValue { Value = 1f, Min = 0.2f, Max = 3f });
        Set(settings, "lookAttackSensitivityX", new FloatValue { Value = 0.5f, Min = 0.2f, Max = 3f });
        Set(settings, "lookAttackSensitivityY", new FloatValue { Value = 0.5f, Min = 0.2f, Max = 3f });

        new GameObject("ManagerEffects").AddComponent<ManagerEffects>();
        // Holds the HUD's click events for the scene: they are cleared when it goes.
        new GameObject("UserInterfaceCallback").AddComponent<UserInterfaceCallback>();

        // What the main camera looks at, checked twice a second.
        var aim = cameraRig.GetComponentInChildren<Camera>().gameObject.AddComponent<UserGetAimTarget>();
        Set(aim, "targetInfo", Object.FindObjectOfType<ControllerTargetInfo>());
        Set(aim, "m_AimCastOptions", new PhysicsCastData { Radius = 0.2f, Distance = 100f, QueryTrigger = QueryTriggerInteraction.Collide });

        // Each weapon button of the pause menu takes its click from its own Button; "Close" shuts the panel.
        var weapons = pause.GetComponentInChildren<UIPanelChooseWeaponInPause>(true);
        foreach (var button in weapons.GetComponentsInChildren<UIButtonChooseWeapon>(true))
            UiChild<Button>(button.gameObject, "Button");
        ClickButton(weapons.gameObject, "Close", () => weapons.Active(false));
    }

    private static void Place(Transform ui, float x, float y, float width, float height)
    {
        ui.position = new Vector3(x, y, 0f);
        ((RectTransform)ui).sizeDelta = new Vector2(width, height);
    }
}
