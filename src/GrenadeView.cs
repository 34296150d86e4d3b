/*
 * Plays a grenade's sound so that its clip ends when the grenade's lifetime does, and restarts
 * that timer each time the Grenade on the same object activates.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GrenadeView : MonoBehaviour {

	AudioSource m_Source;

	float m_AudioDelay;

	int m_IDSource;

	void OnActive(MonoBehaviour obj, bool state) {
		if (state && m_Source != null && m_Source.clip != null) {
			var gObj = obj as Grenade;

			Stop();
			// For example, a LifeTime of 3 and a 1.2 s clip wait 1.8 s before playing; a clip as
			// long as the lifetime or longer plays at once.
			StartCoroutine(StartTimer(gObj.LifeTime - m_Source.clip.length));
		}
	}

	void Stop() {
		StopAllCoroutines();
		m_Source.Stop();
	}

	void Awake() {
		m_Source = GetComponent<AudioSource>();
		m_IDSource = AudioController.RegisterSource(m_Source, false);
		var gObj = GetComponent<Grenade>();
		if (gObj != null)
			gObj.EventActive += OnActive;
	}

	void OnDestroy() {
		AudioController.UnRegisterSource(ref m_IDSource);
	}

	IEnumerator StartTimer(float time) {
		if (time <= 0f) {
			m_Source.Play();
			yield break;
		}
		yield return new WaitForSeconds(time);
		m_Source.Play();
	}
	
}
