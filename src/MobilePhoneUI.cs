/*
 * Shows the incoming-call panel with the caller's name when MobilePhoneControl raises ViewPanel.
 * While the panel is active and the sound setting is 1, it replays the ring every 10 seconds. The
 * two buttons hide the panel and then go to AnswerToCall or RejectCall.
 */
using UnityEngine;
using UnityEngine.UI;

public class MobilePhoneUI : MonoBehaviour
{
    public GameObject MobilePhonePanel;
    public Text CallerNameText;

    public UIPointerDownUpElements Buttons;

    string defaultName = "-";
    AudioSource PhoneAudioSource;
    YieldInstruction yi = new WaitForSeconds(10f);
    Coroutine ringingCoroutine;

    void Awake()
    {
        PhoneAudioSource = GetComponent<AudioSource>();
        if (PhoneAudioSource != null)
        {
            AudioController.RegisterSource(PhoneAudioSource, false);
        }
        MobilePhonePanel.SetActive(false);
    }

    void Start() 
    { 
        Buttons.Callback += OnClickButtons;
    }

    void OnEnable()
    {
        MobilePhoneControl.ViewPanel += SetPanel;
    }

    void OnDisable()
    {
        // Disabling also hides the panel and stops the ring, and the static event drops this
        // handler so it is not called while disabled.
        MobilePhoneControl.ViewPanel -= SetPanel;
        DisablePanel();
    }

    private void OnClickButtons(int id, bool state)
    {
        // Acts on release only; button 0 answers, 1 rejects, and other IDs are ignored.
        if (state)
        {
            return;
        }
        switch (id)
        {
            case 0:
                Answer();
                break;
            case 1:
                Reject();
                break;
        }
    }

    void SetPanel(string name)
    {
        // An empty name shows a dash, and any running ring loop is stopped before a new one
        // starts.
        CallerNameText.text = name.Length > 0 ? name : defaultName;
        MobilePhonePanel.SetActive(true);
        if (ringingCoroutine != null)
            StopCoroutine(ringingCoroutine);
        ringingCoroutine = StartCoroutine(PhoneRingingCoroutine());
    }

    System.Collections.IEnumerator PhoneRingingCoroutine()
    {
        // Ends on its own once the panel is inactive; Play restarts the clip on each pass.
        while (MobilePhonePanel.activeSelf)
        {
            if (StaticData.PD.Sound == 1)
            {
                Ringing(true);
            }
            yield return yi;
        }
    }

    void Ringing(bool isCall)
    {
        if (PhoneAudioSource && PhoneAudioSource.clip != null)
        {
            if (isCall)
                PhoneAudioSource.Play();
            else
                PhoneAudioSource.Stop();
        }
    }

    public void Reject()
    {
        DisablePanel();
        MobilePhoneControl.RejectCall();
    }

    public void Answer()
    {
        DisablePanel();
        MobilePhoneControl.AnswerToCall();
    }

    void DisablePanel()
    {
        if (ringingCoroutine != null)
        {
            StopCoroutine(ringingCoroutine);
            ringingCoroutine = null;
        }
        Ringing(false);
        if (MobilePhonePanel != null && MobilePhonePanel.activeSelf)
            MobilePhonePanel.SetActive(false);
    }
}
