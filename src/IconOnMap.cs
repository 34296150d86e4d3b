/*
 * Wraps one instantiated minimap icon prefab and its sprite, exposing show and hide, parenting,
 * and world position and rotation. Init creates the object and must run before any other member,
 * since every member reads thisGO or Icon.
 */
using UnityEngine;
using UnityEngine.UI;

public class IconOnMap
{
    private RectTransform Icon;
    private GameObject thisGO;

    public IconOnMap() { }

    public void Show()
    {
        if (thisGO.activeSelf == false) thisGO.SetActive(true);
    }
    public void Hide()
    {
        if (thisGO.activeSelf == true) thisGO.SetActive(false);
    }

    public GameObject GetGO()
    {
        return thisGO;
    }

    public void SetParent(RectTransform parent)
    {
        Icon.SetParent(parent);
        // SetParent keeps world scale by default, so the local scale is reset to one after
        // reparenting.
        Icon.localScale = Vector3.one;
    }
    public Vector3 Position
    {
        get => Icon.position;
        set => Icon.position = value;
    }
    public Vector3 Rotation
    {
        get => Icon.eulerAngles;
        set => Icon.eulerAngles = value;
    }
    public void Init(Sprite sprite)
    {
        thisGO = MonoBehaviour.Instantiate(PrefabsData.Get("IconMiniMap"));
        Icon = thisGO.GetComponent<RectTransform>();
        Icon.GetComponent<Image>().sprite = sprite;
    }
}
