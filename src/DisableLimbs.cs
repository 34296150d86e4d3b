/*
 * On Start, turns off the Collider of each CharacterLimb found on this object or its children,
 * skipping limbs that have none.
 */
using UnityEngine;

public class DisableLimbs : MonoBehaviour {
	private CharacterLimb[] limbs;

	void Start () {
		limbs = GetComponentsInChildren<CharacterLimb>();
		if (limbs != null) {
			for (var i = 0; i < limbs.Length; i++) {
				var limbCollider = limbs[i].GetComponent<Collider>();
				if (limbCollider) {
					limbCollider.enabled = false;
				}
			}
		}
	}
}
