/*
 * Switches between the big map and the minimap. It starts with the minimap shown, opens the big
 * map when the game panel's minimap button is clicked, and returns to the minimap whenever the
 * pause panel reports that it became inactive. BigMap, MiniMap and MapObjects must be assigned
 * before Start, which uses all three.
 */
using UnityEngine;

public class MapsControl : MonoBehaviour
{
    [HideInInspector] public GameMaps.NewMapController BigMap;
    [HideInInspector] public NewMiniMapController MiniMap;
    [HideInInspector] public GameMaps.MapObjectController MapObjects;

    private void Start()
    {
        MonoSingleton<UIGamePanel>.I.ClickButtonMiniMap += OnClickMiniMap;
        MonoSingleton<UIPausePanel>.I.Activity += OnActivityPausePanel;

        HideMap();
        ShowMiniMap();
    }

    private void OnClickMiniMap()
    {
        ShowMap();
        HideMiniMap();
    }
    private void OnActivityPausePanel(int id, bool status)
    {
        if (status) return;
        HideMap();
        ShowMiniMap();
    }
    public void HideMap()
    {
        BigMap.Show(false);
        // Map objects are told to deactivate only when the other view's component is disabled as
        // well.
        if (!MiniMap.enabled)
        {
            MapObjects.Active(false);
        }
    }
    public void HideMiniMap()
    {
        MiniMap.Show(false);
        if (!BigMap.enabled)
        {
            MapObjects.Active(false);
        }
    }
    public void ShowMap()
    {
        BigMap.Show(true);
        if (!MapObjects.enabled)
        {
            MapObjects.Active(true);
        }
    }
    public void ShowMiniMap()
    {
        MiniMap.Show(true);
        if (!MapObjects.enabled)
        {
            MapObjects.Active(true);
        }
    }

    public void ShowMap(bool state)
    {
        if (state)
        {
            ShowMap();
        }
        else
        {
            HideMap();
        }
    }
    public void ShowMiniMap(bool state)
    {
        if (state)
        {
            ShowMiniMap();
        }
        else
        {
            HideMiniMap();
        }
    }
}
