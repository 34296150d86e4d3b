/*
 * Places a prefab into the end-game panel slot of ImageViewer and returns the created object.
 */
using UnityEngine;

public class DailyUIHelper
{
    public static GameObject Set(Object prefab)
    {
        return ImageViewer.SetOnPlace(prefab, ImageViewer.TypePlace.EndGamePanel, false);
    }
}
