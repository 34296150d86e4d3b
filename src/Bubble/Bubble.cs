/*
 * Places and fills a UI speech bubble whose root rect has the text as child 0 and a triangle
 * pointer as child 1. Awake caches these references, so it must run before SetUp or SetText. SetUp
 * takes a saved layout, either directly or parsed from JSON. It rescales the saved main position
 * from the screen size it was recorded at to the cutscene camera's pixel size. The triangle's
 * anchored position is applied without scaling.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Bubble
{
    public class Bubble : MonoBehaviour
    {
        RectTransform m_Main, m_Triangle;
        Text m_Text;

        private void Awake()
        {
            m_Main = GetComponent<RectTransform>();
            m_Triangle = m_Main.GetChild(1).GetComponent<RectTransform>();
            m_Text = m_Main.GetChild(0).GetComponent<Text>();
        }

        public RectTransform Main { get { return m_Main; } }
        public RectTransform Triangle { get { return m_Triangle; } }

        public void SetUp(BubbleSaver saver)
        {
            var cutSceneCamera = CameraUtillity.GetCutSceneCamera();
            Vector3 position = saver.MainPosition;

            // Example: a saved x of 960 with SWidth 1920, shown on a 1280-pixel-wide camera, gives
            // 960 / 1920 * 1280 = 640.
            position.x = position.x / saver.SWidth * cutSceneCamera.pixelWidth;
            position.y = position.y / saver.SHeight * cutSceneCamera.pixelHeight;

            Main.position = position;
            Main.rotation = saver.MainRotation;
            Main.localScale = saver.MainScale;

            position = saver.TriPosition;
            Triangle.anchoredPosition = position;
            Triangle.rotation = saver.TriRotation;
            Triangle.localScale = saver.TriScale;
        }

        public void SetUp(string json)
        {
            BubbleSaver saver = JsonUtility.FromJson<BubbleSaver>(json);

            SetUp(saver);
        }

        public void SetText(string text)
        {
            m_Text.text = text.ToLower();
        }

        public void Open()
        {
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
