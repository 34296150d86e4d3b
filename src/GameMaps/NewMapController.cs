using UnityEngine;

namespace GameMaps
{
    /// <summary>
    /// The big map: its panel and the camera that draws it from above. mapScaleFactor is the
    /// camera's orthographic size over the size it started with, so icons scaled by it keep their
    /// size on screen when the map is zoomed.
    /// </summary>
    public class NewMapController : MonoSingleton<NewMapController>
    {
        [SerializeField] private GameObject m_Panel;
        [SerializeField] private Camera m_MapCamera;

        private float m_StartSize;

        public float mapScaleFactor
        {
            get
            {
                if (m_MapCamera == null || m_StartSize <= 0f) return 1f;
                return m_MapCamera.orthographicSize / m_StartSize;
            }
        }

        protected override void OnAwake()
        {
            if (m_MapCamera != null) m_StartSize = m_MapCamera.orthographicSize;
        }

        /// <summary>
        /// Shows or hides the map; enabled follows, so callers can ask whether it is shown.
        /// </summary>
        public void Show(bool state)
        {
            enabled = state;
            if (m_Panel != null) m_Panel.SetActive(state);
            if (m_MapCamera != null) m_MapCamera.enabled = state;
        }
    }
}
