/*
 * Resizes a label so its width fits a number. Refresh writes the value into the text and its
 * optional shadow, then sets the container's width to the image width plus the text's preferred
 * width, and sizes the text and shadow to match.
 */
using UnityEngine;
using UnityEngine.UI;

namespace PrilaVan
{
    public class Resizer : MonoBehaviour
    {
        [SerializeField]
        private Text  m_Text = null;
        [SerializeField]
        private Text  m_ShadowText = null;
        [SerializeField]
        private RectTransform m_RTImage = null;

        private RectTransform m_RTThis;
        private RectTransform m_RTText;
        private RectTransform m_RTShadow;
        private GameObject    m_GO;

        private float m_ImageWidth;
        private float m_OffsetWidth;

        private bool m_Init;

        /// <summary>
        /// Used as a lazy initializer: Refresh calls it first. It returns false while m_Text or
        /// m_RTImage is unassigned, and it caches the image width only on the first successful
        /// call.
        /// </summary>
        private bool Awake()
        {
            if (m_Init)
                return true;
            if (m_Text == null || m_RTImage == null)
                return false;
            m_RTThis    = this.GetComponent<RectTransform>();
            m_RTText    = m_Text.GetComponent<RectTransform>();
            if (m_ShadowText)
                m_RTShadow = m_ShadowText.GetComponent<RectTransform>();
            m_GO        = this.gameObject;
            m_ImageWidth = m_RTImage.sizeDelta.x;
            m_Init = true;
            return true;
        }

        public void Refresh(int _value)
        {
            // Inactive objects are skipped, so an object that is hidden when the value changes
            // keeps its old text and size.
            if (!Awake() || !m_GO.activeSelf)
                return;

            m_Text.text = _value.ToString();
            if (m_ShadowText)
                m_ShadowText.text = _value.ToString();

            Vector2 sizeDelta = m_RTThis.sizeDelta;
            // For example, a 40-wide image and text with a preferred width of 25 give a container
            // width of 65 plus m_OffsetWidth.
            sizeDelta.x = m_ImageWidth + m_OffsetWidth + m_Text.preferredWidth;
            m_RTThis.sizeDelta = sizeDelta;

            sizeDelta = m_RTText.sizeDelta;
            sizeDelta.x = m_Text.preferredWidth;
            m_RTText.sizeDelta = sizeDelta;

            if (m_RTShadow != null)
                m_RTShadow.sizeDelta = sizeDelta;
        }
    }
}
