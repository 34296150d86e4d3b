/*
 * Toggles the light on Fire and toggles it back afterwards. The timer starts at 0, so the first
 * flicker lasts one frame. Later flickers last time seconds, because timer is only reset after the
 * wait.
 */
using UnityEngine;
using System.Collections;

[RequireComponent(typeof(Light))]
public class LightFlicker : MonoBehaviour {

	public float time = 0.05f;
	float timer;
	
	public void Fire() {
		StartCoroutine( "Flicker" );
	}

	IEnumerator Flicker() {
		GetComponent<Light>().enabled = !GetComponent<Light>().enabled;
		do {
			timer -= Time.deltaTime;
			yield return null;
		} while( timer > 0 );
		timer = time;
		GetComponent<Light>().enabled = !GetComponent<Light>().enabled;
	}
}
