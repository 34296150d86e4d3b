/*
 * Controls the daily mission entry button and its tutorial variant, and shows a set of marker
 * objects whenever the daily mission controller reports something available for money. Markers are
 * refreshed each time a button is shown and again three frames after the panel is enabled.
 */
using System.Collections;
using UnityEngine;

public class UIDailyMissionButtonPanel : MonoBehaviour
{
    [SerializeField]
    private GameObject m_btn;
    [SerializeField]
    private GameObject m_btnTutor;
    [SerializeField]
    private GameObject[] markers;

    public void ShowList()
    {
        MonoSingleton<DailyMissionController>.I.ShowList();
    }

    public void SetEnableBtn(bool value)
    {
        m_btn.SetActive(value);
        // Markers are refreshed only when showing; hiding leaves them as they were.
        if (value)
        {
            RefreshMarker();
        }
    }

    public void SetEnableBtnTutor(bool value)
    {
        m_btnTutor.SetActive(value);
        if (value)
        {
            RefreshMarker();
        }
    }

    public void ShowBtn(bool tutor = false)
    {
        // Shows exactly one of the two buttons: the tutorial one when tutor is true.
        m_btn.SetActive(!tutor);
        m_btnTutor.SetActive(tutor);
        RefreshMarker();
    }

    public void RefreshMarker()
    {
        bool buyMissions = MonoSingleton<DailyMissionController>.I.SomethingAvailableForMoney();
        for (int i = 0; i < markers.Length; i++)
        {
            markers[i].SetActive(buyMissions);
        }
    }

    /// <summary>
    /// Waits three frames before refreshing, so the marker check runs well after the frame the
    /// panel was enabled in.
    /// </summary>
    IEnumerator RefreshKostyl()
    {
        yield return null;
        yield return null;
        yield return null;
        RefreshMarker();
    }

    void OnEnable()
    {
        StartCoroutine(RefreshKostyl());
    }
}
