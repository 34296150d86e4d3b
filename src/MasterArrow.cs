using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One checkpoint arrow on screen: the arrow object and the label that shows the distance.
/// </summary>
public class MasterArrow
{
    public readonly Transform Obj;
    public readonly Text Text;

    public MasterArrow(Transform obj)
    {
        Obj = obj;
        Text = obj.GetComponentInChildren<Text>(true);
    }
}
