/*
 * Scales a standard size by how far the camera's aspect ratio differs from 16:9, once per
 * OnEnable. The result goes to the RectTransform size or, if that flag is off, to the
 * GridLayoutGroup cell size.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// нужен для поддержания размера при смене разрешния
/// </summary>
public class RatioResizer : MonoBehaviour
{
    [SerializeField]
    private Vector2 m_StandartCellSize;
    [SerializeField]
    private bool m_InRectTransform;
    [SerializeField]
    private bool m_InGridLayoutGroup = true;


    private GridLayoutGroup m_Group;
    private RectTransform m_RectTransform;
    private readonly float m_StandartRatio = 16 / 9.0f;
    private Camera m_Cam;

    void OnEnable()
    {
        if (m_Cam == null)
        {
            m_Cam = Camera.main;
        }
        if (m_InRectTransform)
        {
            if (m_RectTransform == null)
            {
                m_RectTransform = GetComponent<RectTransform>();
            }
            // Example: at 2400x1080 the factor is 2.222 / 1.778 = 1.25, so 100x100 becomes
            // 125x125; at 1920x1080 it stays 100x100.
            m_RectTransform.sizeDelta = m_StandartCellSize * (m_Cam.pixelWidth / (float)m_Cam.pixelHeight / m_StandartRatio);
        }
        else if (m_InGridLayoutGroup)
        {
            if (m_Group == null)
            {
                m_Group = GetComponent<GridLayoutGroup>();
            }
            m_Group.cellSize = m_StandartCellSize * (m_Cam.pixelWidth / (float)m_Cam.pixelHeight / m_StandartRatio);
        }
    }
}
