/*
 * Hides the object registered under m_ActivatingKind while a mission runs, locking it with a
 * constant key. The end-of-mission show succeeds only while that key is still the lock.
 */
using UnityEngine;
using DailyMission;

public class ObjectSetActiveMessageReceiver : DailyMissionMessageReceiver
{
	const string m_Key = "ObjectSetActiveMessageReceiver";
	[SerializeField] string m_ActivatingKind;

	protected override void OnMissionStarted()
	{
		ObjectSetActiveController.SetActiveObject(false, m_Key, m_ActivatingKind);
	}

	protected override void OnMissionEnded()
	{
		ObjectSetActiveController.SetActiveObject(true, m_Key, m_ActivatingKind);
	}
}
