/*
 * Plays the particle system on each enable. Once it and its child systems have finished, it
 * deactivates or destroys the GameObject, depending on OnlyDeactivate.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class WFX_AutoDestructShuriken : MonoBehaviour {
	public bool OnlyDeactivate;
	
	void OnEnable() {
		ps.Play();
		// Every enable checks every 0.5 seconds whether the particles are still alive.
		StartCoroutine("CheckIfAlive");
	}
	
	/// <summary>
	/// Awake runs before the first OnEnable, so ps is set when Play is called.
	/// </summary>
	void Awake() {
		ps = GetComponent<ParticleSystem>();
	}
	
	/// <summary>
	/// Deactivating the object stops this coroutine, so each enable starts a fresh check.
	/// </summary>
	IEnumerator CheckIfAlive () {
		while(true) {
			yield return new WaitForSeconds(0.5f);
			if( !ps.IsAlive(true) ) {
				if( OnlyDeactivate ) gameObject.SetActive(false);
				else Destroy( gameObject );
				break;
			}
		}
	}
	
	/// <summary>
	/// Deactivates the object half a second of scaled time after this coroutine starts.
	/// </summary>
	IEnumerator Kill () {
		yield return new WaitForSeconds( 0.5f );
		gameObject.SetActive( false );
	}
	
	ParticleSystem ps;
}
