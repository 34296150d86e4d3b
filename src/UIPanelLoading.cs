/*
 * Drives the loading screen for an AsyncOperation. StartLoading resets state, stores the operation
 * and shows the labels, and Update then moves the slider and percent label each frame using
 * unscaled time. The percent label gets a cycling run of dots, and a hint line is refreshed on a
 * timer with a tip chosen by the promo image index. Init picks a layout from the screen aspect
 * ratio once, in Awake, and OnDisable returns everything to idle.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Text;

public class UIPanelLoading : MonoBehaviour
{
    #region Declaration

    [System.Serializable]
    public struct ImageArray
    {
        public string name;
        public Sprite[] BackImage;
    }

    #endregion

    #region Deprecated
    public SwitchPromoImage SwitcherPromo;
    #endregion

    public Text LoadPercent;
    public Text LoadText;
    public Slider LoadSlider;

    /// <summary>
    /// Starting builder capacity: "100%" plus three dots is 7 characters.
    /// </summary>
    private const int Capacity = 7;
    private const int CountDots = 3;
    
    private AsyncOperation Async;
    private float percentTimer;
    private float textsTimer;
    private int dotsCounter;
    private StringBuilder str = new StringBuilder(Capacity);

    public float DotsTimer = 0.5f;
    public float TextsTimer = 5f;
    public float ImagesTimer = 7f; // не используется

    public bool IsDots = true;
    public bool IsTexts = true;

    private float prevProgress;
    private int img;

    /// <summary>
    /// 1 while a load is tracked and -1 when idle; Update returns at once unless it is 1.
    /// </summary>
    private int active = -1;

    /// <summary>
    /// AR0 means not chosen yet, so the layout is adjusted only on the first Init.
    /// </summary>
    private PlatformAR pl = PlatformAR.AR0;

    #region MONO

    void OnDisable()
    {
        ResetData();
    }

    void Awake()
    {
        Init();
    }

    private void Init()
    {
        if (pl == PlatformAR.AR0)
        {
            // A width/height ratio above 1.55 counts as 16:9 (1920/1080 ≈ 1.78). Narrower screens,
            // such as 1024/768 ≈ 1.33, get the 4:3 layout with a smaller font, a lower hint and a
            // 600x40 slider.
            if((float)Screen.width / (float)Screen.height > 1.55f)
            {
                pl = PlatformAR.AR16_9;
            }
            else
            {
                pl = PlatformAR.AR4_3;

                LoadText.fontSize = 20;
                LoadText.rectTransform.anchoredPosition = new Vector2(LoadText.rectTransform.anchoredPosition.x, 63);

                LoadSlider.transform.GetComponent<RectTransform>().sizeDelta = new Vector2(600, 40);
            }
        }
    }

    /// <summary>
    /// Only toggles the three widgets' enabled flags; Update keeps tracking whatever this is set
    /// to.
    /// </summary>
    public void Active(bool state)
    {
        LoadPercent.enabled = state;
        
        LoadText.enabled = state;
        
        LoadSlider.enabled = state;
    }

    /// <summary>
    /// The timers restart at their full intervals, so the first dot and the first hint refresh each
    /// wait one whole DotsTimer or TextsTimer.
    /// </summary>
    private void ResetData()
    {
        Async = null;
        str.Remove(0, str.Length);
        percentTimer = DotsTimer;
        textsTimer = TextsTimer;
        prevProgress = 0.0f;
        dotsCounter = 0;
        LoadPercent.enabled = false;
        LoadPercent.text = string.Empty;
        LoadText.enabled = false;
        LoadText.text = string.Empty;
        LoadSlider.value = prevProgress;
        active = -1;
    }

    /// <summary>
    /// A null operation is ignored and leaves the current state as it was. Without a promo switcher
    /// the hint index is -1, which yields an empty hint.
    /// </summary>
    public void StartLoading(AsyncOperation asyOp, bool isDots = true, bool isTexts = true)
    {
        if (asyOp == null) return;
        ResetData();
        Async = asyOp;
        IsDots = isDots;
        IsTexts = isTexts;
        LoadPercent.enabled = true;
        LoadPercent.text = "0%";
        LoadText.enabled = true;

        if (SwitcherPromo != null) img = SwitcherPromo.GetIndex();
        else img = -1;

        if (IsTexts) LoadText.text = GetNewTextForLoadBar(img);
        active = 1;
    }

    void Update()
    {
        if (active != 1) return;

        // If the operation is gone, updating stops and the labels keep their last values.
        if (Async == null) { active = -1; return; }

        var delta = Time.unscaledDeltaTime;
        var nextProgress = Async.progress;

        // Progress only grows, and anything above 0.899 shows as 0.99, so 0.9 displays as 99%
        // rather than 90%.
        if (prevProgress < nextProgress) prevProgress = nextProgress > 0.899F ? 0.99F : nextProgress;
        LoadSlider.value = prevProgress;

        // Rebuilds the label in the reused builder; for example, 0.456 becomes "45%".
        str.Remove(0, str.Length).Append((int)(prevProgress * 100.0F)).Append('%');

        if (percentTimer <= 0.0F)
        {
            percentTimer = DotsTimer;
            // The counter runs 0, 1, 2, 3, 0 and so on, one step per DotsTimer interval.
            if (IsDots) dotsCounter = (dotsCounter + 1) % (CountDots + 1);
        }
        else
        {
            percentTimer -= delta;
        }

        for (var i = 0; IsDots && i < dotsCounter; i++) str.Append(".");

        LoadPercent.text = str.ToString(0, str.Length);

        if (IsTexts)
        {
            // The same img index is passed each time, so the tip only changes if StaticData.RUL
            // changes.
            if (textsTimer <= 0)
            {
                textsTimer = TextsTimer;
                LoadText.text = GetNewTextForLoadBar(img);
            }
            else
            {
                textsTimer -= delta;
            }
        }
    }

    #endregion

    #region Methods

    /// <summary>
    /// StaticData.RUL selects one of two language sets; only indexes 1 and 2 have a tip, and any
    /// other index gives an empty string.
    /// </summary>
    private string GetNewTextForLoadBar(int imageIndex)
    {
        string text = string.Empty;

        if (StaticData.RUL)
        {
            switch(imageIndex)
            {
                case 1:
                    text = "Можешь всегда пополнить монеты в автомате, если у тебя их мало!"; break;
                case 2:
                    text = "В городе всегда найдешь, где можно вооружиться до зубов!"; break;
                default: break;
            }
        }
        else
        {
            switch (imageIndex)
            {
                case 1:
                    text = "You can replenish coins in the ATM if you have few it!"; break;
                case 2:
                    text = "On the map you will always find where you can arm in full!"; break;
                default: break;
            }
        }

        return text;
    }

    private string GetTextForLoadBar()
    {
        var text = string.Empty;

        if(StaticData.RUL)
        {
            // Integer Random.Range excludes its upper bound, so rand is 0 to 10; a value with no
            // matching line leaves the text empty.
            var rand = Random.Range(00, 11);

            if (rand == 0) text = "Загрузка геометрии...";
            if (rand == 1) text = "Чешем за ухом...";
            if (rand == 2) text = "Загрузка текстур счастья...";
            if (rand == 3) text = "Выборы президента России.";
            if (rand == 5) text = "Тяжело...фух...но я справлюсь!";
            if (rand == 6) text = "Ой, всё...";
            if (rand == 7) text = "Делаем ставки, господа...";
            if (rand == 8) text = "Полегче, полегче, не так быстро...";
            if (rand == 9) text = "Стоп, стоп...Упс, не то загружал...";
            if (rand == 10) text = "Много терпения говоришь? Ха!";
        }
        else
        {
            var rand = Random.Range(00, 11);

            if (rand == 0) text = "Loading geometry...";
            if (rand == 1) text = "Loading textures...";
            if (rand == 2) text = "Lollipop, lollipop...";
            if (rand == 3) text = "Loading CIA databases...";
            if (rand == 5) text = "The sity was here yesterday...";
            if (rand == 6) text = "Setting up police ambushes...";
            if (rand == 7) text = "All bets are off...";
            if (rand == 8) text = "Establishing lawlesness...";
            if (rand == 9) text = "Oops,that was the wrong texture...";
            if (rand == 10) text = "Patience is the highest virtue...";
        }

        return text;
    }

    #endregion
}
