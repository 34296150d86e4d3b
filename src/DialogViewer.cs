/*
 * Plays a queue of dialog lines one after another, in either the large or the small panel, each
 * line for its own time. ManualShow builds the record array, ChoosePlaceDialog picks the panel and
 * its text target, and ActiveDialog resets the cursor and raises the begin event. Update then
 * advances the lines and hides both panels after the last one. Awake stores the instance in the
 * static I. SkipOneRecordDialog, also wired to the large panel's skip button, cuts the current
 * line's time short.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DialogViewer : MonoBehaviour
{
    public static DialogViewer I;
    public event UnityAction OnBeginDialogShow;
    public event UnityAction OnBeginMicroDialogShow;
    public event UnityAction OnDialogWasShown;
    public event UnityAction OnMicroDialogWasShown;
    public event UnityAction OnSkipOneRecordDialog;
    /// <summary>
    /// Index of the next record that Update shows; it equals rds.Length once every line has been
    /// shown.
    /// </summary>
    private int offset;
    private const float defaultTimer = 5f;
    private bool skipCurrentText;
    private bool isDialogShow;
    public bool IsDialogShow
    {
        get { return isDialogShow; }
    }
    private enum TypeChooseDialog
    {
        Concrete,
        IndexCount,
        All
    }
    public struct RecordDialog
    {
        public string text;
        public float time;
        public RecordDialog(string tmp, float f)
        {
            text = tmp;
            time = f;
        }
    }
    private RecordDialog[] rds;
    [SerializeField]
    private UIPanelMacroDialog MacroDialog;
    [SerializeField]
    private UIPanelMiniDialog MiniDialog;
    Text currentText;
    /// <summary>
    /// True for the large panel, whose lines count down in unscaled time so they keep advancing
    /// when game time is scaled.
    /// </summary>
    bool unscale;
    /// <summary>
    /// A value of -1 means no line is on screen yet, so the next Update shows the first record at
    /// once.
    /// </summary>
    float tmpTimer = -1;
    private void ActiveDialog(bool macro)
    {

        if (rds != null)
        {
            if (!isDialogShow)
                isDialogShow = true;

            tmpTimer = -1;
            offset = 0;

            if (macro)
            {
                if (OnBeginDialogShow != null)
                    OnBeginDialogShow();
            }
            else
            {
                if (OnBeginMicroDialogShow != null)
                    OnBeginMicroDialogShow();
            }

            return;
        }
        else
        {
            // With no records, listeners receive the begin and finished events back to back and
            // the show flag stays unchanged.
            EditorDebugError.AnyError(GetType(), "dialog is empty", false);
            if (macro)
            {
                if (OnBeginDialogShow != null)
                    OnBeginDialogShow();
                if (OnDialogWasShown != null)
                    OnDialogWasShown();
            }
            else
            {
                if (OnBeginMicroDialogShow != null)
                    OnBeginMicroDialogShow();
                if (OnMicroDialogWasShown != null)
                    OnMicroDialogWasShown();
            }

            return;
        }
    }
    public void SkipOneRecordDialog()
    {

        if (isDialogShow)
        {
            skipCurrentText = true;

            if (OnSkipOneRecordDialog != null)
                OnSkipOneRecordDialog();
        }
    }
    /// <summary>
    /// Raises OnDialogWasShown for either panel type; OnMicroDialogWasShown is not raised here.
    /// </summary>
    public void Hide()
    {
        MacroDialog.Active(false);
        MiniDialog.Active(false);

        isDialogShow = false;

        if (OnDialogWasShown != null)
            OnDialogWasShown();
    }
    public void ManualShow(string[] texts, bool MacroDialog = true, float timer = defaultTimer)
    {
        if (texts == null || texts.Length == 0)
            return;

        // A zero or negative time falls back to 5 seconds.
        if (timer <= 0)
            timer = defaultTimer;

        rds = new RecordDialog[texts.Length];
        for (int i = 0; i < texts.Length; i++)
        {
            rds[i] = new RecordDialog(texts[i], timer);
        }

        ChoosePlaceDialog(MacroDialog);
        ActiveDialog(MacroDialog);
    }

    public void ManualShow(string text, bool MacroDialog = true, float timer = defaultTimer)
    {
        if (string.IsNullOrEmpty(text))
            return;

        if (timer <= 0)
            timer = defaultTimer;

        rds = new RecordDialog[1] { new RecordDialog(text, timer)};

        ChoosePlaceDialog(MacroDialog);
        ActiveDialog(MacroDialog);
    }

    public void ManualShow(string[] texts, float[] timers, bool MacroDialog = true)
    {
        if (texts == null || texts.Length == 0)
            return;

        rds = new RecordDialog[texts.Length];

        // Without timers, every line gets the 5-second default through the uniform overload.
        if (timers == null || timers.Length == 0)
        {
            ManualShow(texts, MacroDialog, defaultTimer);
            return;
        }
        
        for (int i = 0; i < texts.Length; i++)
        {
            float timer = defaultTimer;

            // For three texts with timers {2, 0}, the times come out as 2, 5 and 5.
            if (i < timers.Length && timers[i] > 0)
                timer = timers[i];

            rds[i] = new RecordDialog(texts[i], timer);
        }

        ChoosePlaceDialog(MacroDialog);
        ActiveDialog(MacroDialog);

    }
    private void ChoosePlaceDialog(bool macro)
    {
        unscale = macro;
        MacroDialog.Active(macro);
        MiniDialog.Active(!macro);

        currentText = macro ? MacroDialog.Text : MiniDialog.Text;
    }

    private void Awake()
    {
        I = this;
    }

    private void Start()
    {
        MacroDialog.SkipButton.Callback += (id, state) =>
        {
            // The skip fires only when the button reports a false state.
            if (!state)
                SkipOneRecordDialog();
        };
    }

    public bool DeepPaused = false;
    void Update()
    {
        if (DeepPaused)
            return;

        // While no dialog is showing, every frame calls Hide, which deactivates both panels and
        // raises OnDialogWasShown.
        if (isDialogShow)
        {
            // Trace: a line with time 2 is shown and counts down here. Once the time reaches 0 or
            // a skip is requested, the next line replaces it. After the last line, offset equals
            // rds.Length and the dialog hides.
            if (!skipCurrentText && tmpTimer > 0)
            {
                tmpTimer = tmpTimer - (unscale ? TimeManager.UnscaledDeltaTime : TimeManager.TimeDeltaTime);
                return;
            }

            skipCurrentText = false;

            if (offset == rds.Length)
                Hide();
            else
            {
                tmpTimer = rds[offset].time;
                currentText.text = rds[offset].text;
                offset++;
            }
        }
        else
            Hide();
    }
}
