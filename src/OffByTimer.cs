/*
 * Deactivates its GameObject timer seconds of scaled time after Start. Start runs once, so
 * re-enabling the object does not restart the countdown.
 */
using UnityEngine;
using System.Collections;

public class OffByTimer : MonoBehaviour {

	public float timer = 5;
	
	IEnumerator Start () {
		yield return new WaitForSeconds( timer );
		gameObject.SetActive( false );
	}
}
