/*
 * Editor context-menu tool that immediately destroys every Collider on this object and its active
 * children; inactive children keep their colliders.
 */
using UnityEngine;

public class removeAllChildColliders : MonoBehaviour {

	[ContextMenu("Remove")]
	void RemoveAllChildColliders () {
		Collider[] cols = GetComponentsInChildren<Collider>();
		for( int i=cols.Length-1; i >= 0; i-- )
			DestroyImmediate( cols[i] );
	}
}
