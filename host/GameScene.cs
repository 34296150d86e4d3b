// The start: builds in code the objects that the game's main scene holds, with the game's own
// start classes, and sets their serialized references as loading the scene would.
using System;
using UnityEngine;

public static class GameScene
{
    public const int BuildIndex = 2;
    public const string Name = "Game";

    public static void Build()
    {
        var game = new GameObject("GameController");
        Add(game, "GameController");
        Add(game, "SaveDataController");

        var camera = new GameObject("Main Camera");
        camera.tag = "MainCamera";
        var cam = camera.AddComponent<Camera>();
        camera.AddComponent<AudioListener>();

        var canvasGo = new GameObject("Canvas", typeof(RectTransform));
        var canvas = canvasGo.AddComponent<Canvas>();
        canvas.worldCamera = cam;
        var menu = Add(canvasGo, "GameMenu");
        Set(menu, "CanvasRoot", canvasGo.GetComponent<RectTransform>());
        Set(menu, "Canvas", canvas);
        Set(menu, "GamePanel", Add(Child(canvasGo, "GamePanel"), "UIGamePanel"));
        Set(menu, "PausePanel", Add(Child(canvasGo, "PausePanel"), "UIPausePanel"));
    }

    private static GameObject Child(GameObject parent, string name)
    {
        var go = new GameObject(name, typeof(RectTransform));
        go.transform.SetParent(parent.transform, false);
        return go;
    }

    // A start class comes into the scene once its file is in the game's build.
    private static Component Add(GameObject go, string typeName)
    {
        Type type = typeof(MonoSingleton<>).Assembly.GetType(typeName);
        return type == null ? null : go.AddComponent(type);
    }

    private static void Set(Component target, string field, object value)
    {
        if (target != null && value != null)
        {
            SerializedFields.Set(target, field, value);
        }
    }
}
