/*
 * Floating UI label with an icon that shows a signed value and rises up the screen until it
 * reaches MaxHeight, then flags itself as ended. Setting Position places the label and computes
 * its speed, and Update moves it each frame. SetDefault restores colors, sprite, end flag and
 * height so the view can be reused. Release destroys the object.
 */
using UnityEngine;
using UnityEngine.UI;

public class UITakenFlyView : MonoBehaviour
{
    private const string Positiv = "+";
    private const string Negativ = "-";

    [SerializeField] private Text m_Text;
    [SerializeField] private Image m_Img;
    private RectTransform m_TF;
    private GameObject m_GO;
    private Vector3 m_LastPos;
    private float m_MaxHeight;
    private float m_Speed;
    [SerializeField] private float m_SpeedTime = 2f;

    private Color m_DefaultImgColor = Color.white;
    private Color m_DefaultTextColor = Color.white;
    private Sprite m_DefaultSprite;
    private bool m_End;

    public bool IsEnd
    {
        get { return m_End; }
        set { m_End = value; }
    }

    private void Awake()
    {
        m_GO = this.gameObject;
        if (!m_Text)
            m_Text = this.GetComponentInChildren<Text>(true);

        if (!m_Img)
            m_Img = this.GetComponentInChildren<Image>(true);

        m_TF = GetComponent<RectTransform>();
        SetDefault();
    }

    public void SetDefault()
    {
        // For example, a 1080-pixel screen gives a top height of 810.
        m_MaxHeight = Screen.height * 0.75f;

        m_Img.sprite = m_DefaultSprite;
        m_Img.color = m_DefaultImgColor;

        m_Text.color = m_DefaultTextColor;

        m_End = false;
    }

    public float MaxHeight
    {
        get { return m_MaxHeight; }
        set { m_MaxHeight = value; }
    }

    public float SpeedTime
    {
        get { return m_SpeedTime; }
        set { m_SpeedTime = value; }
    }

    public Vector3 Position
    {
        set
        {
            m_LastPos = value;

            m_TF.position = m_LastPos;

            // A SpeedTime near zero gives speed 0 instead of dividing by it. Example: max 810,
            // start y 210, SpeedTime 2 gives 300 px/s. The speed uses MaxHeight and SpeedTime as
            // they stand, so set them before Position.
            if (m_SpeedTime < 0.01f && m_SpeedTime > -0.01f)
                m_Speed = 0;
            else
                m_Speed = (m_MaxHeight - m_TF.position.y) / m_SpeedTime;
        }
    }

    public void Active(bool state = true)
    {
        m_GO.SetActive(state);
    }

    public void Set(string value, bool positiv, Sprite sprite)
    {
        SetSprite(sprite);
        SetText(value, positiv);
    }

    public void SetColorImage(Color color)
    {
        m_Img.color = color;
    }
    public void SetColorText(Color color)
    {
        m_Text.color = color;
    }

    public void SetSprite(Sprite sprite)
    {
        m_Img.sprite = sprite;
        // A null sprite hides the image.
        m_Img.enabled = (sprite != null);
    }

    public void SetText(string value, bool positiv)
    {
        // For example, ("50", false) displays "-50".
        m_Text.text = (positiv ? Positiv : Negativ) + value;
    }

    public void Release()
    {
        // m_GO is set in Awake; before that, the component's own gameObject is used.
        Destroy(m_GO == null ? gameObject : m_GO);
    }

    public void Update()
    {
        // With speed 0 and a start below MaxHeight, the label never moves and IsEnd never turns
        // true by itself.
        if (m_LastPos.y < m_MaxHeight)
        {
            m_LastPos.y += TimeManager.TimeDeltaTime * m_Speed;

            m_TF.position = m_LastPos;
        }
        else
            m_End = true;
    }
}
