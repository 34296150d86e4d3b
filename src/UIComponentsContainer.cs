/*
 * Holds the image, frame, badge and name parts of one list item.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIComponentsContainer : MonoBehaviour
{
    public Image ImageComp;
    public Image FrameComp;
    public Image NewComp;
    public Image LockedComp;
    public Image HaveComp;
    public Text NameComp;
}
