/*
 * Holds the game UI canvas and caches its world camera in the static UICamera during OnAwake, then
 * initialises the game and pause panels in Start; Canvas must be set before OnAwake.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class GameMenu : MonoSingleton<GameMenu>
{
    [SerializeField]
    private UIGamePanel GamePanel;
    [SerializeField]
    private UIPausePanel PausePanel;
    public static Camera UICamera;

    [HideInInspector]
    public RectTransform CanvasRoot;
    [HideInInspector]
    public Canvas Canvas;

    protected override void OnAwake()
    {
        UICamera = Canvas.worldCamera;
    }

    void Start()
    {
        GamePanel.Init();
        PausePanel.Init();
    }
}
