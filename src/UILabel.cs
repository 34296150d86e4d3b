using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A text that shows a whole number (money, gems).
/// </summary>
public class UILabel : FreeMonoBehaviourTemplate
{
    public Text Label;

    public virtual void Set(int value)
    {
        Label.text = value.ToString();
    }
}
