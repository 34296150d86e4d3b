using UnityEngine;

/// <summary>
/// The HUD minimap: its panel and the camera that draws it.
/// </summary>
public class NewMiniMapController : MonoBehaviour
{
    [SerializeField] private GameObject m_Panel;
    [SerializeField] private Camera m_MiniMapCamera;

    /// <summary>
    /// Shows or hides the minimap; enabled follows, so callers can ask whether it is shown.
    /// </summary>
    public void Show(bool state)
    {
        enabled = state;
        if (m_Panel != null) m_Panel.SetActive(state);
        if (m_MiniMapCamera != null) m_MiniMapCamera.enabled = state;
    }
}
