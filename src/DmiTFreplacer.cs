/*
 * Editor context-menu tool that places a copy of CloneGO in place of each direct child of Target.
 * Each copy matches the child's world position and rotation but not its scale. The originals are
 * hidden or, with deleteAfter, destroyed.
 */
using UnityEngine;
using System.Collections.Generic;

public class DmiTFreplacer : MonoBehaviour {

	[Header("Берем всех внуков с этого ГО")]
	public Transform Target;

	[Header("И заменяем их на этот ГО")]
	public Transform CloneGO;

	public bool deleteAfter;

	[ContextMenu("ReplaceGO")]
	void ReplaceGO() {
		if( Target == null )
			Target = transform;
		if( CloneGO == null )
			return;

		// Children are listed before any clone is added, because clones become children of Target
		// and would otherwise be visited too.
		List<Transform> parents = new List<Transform>( Target.childCount );

		Debug.Log("Replace GO");
		foreach( Transform tr in Target ) {
			parents.Add( tr );
			tr.gameObject.SetActive( false );
		}

		Transform[] articule = new Transform[ parents.Count ];
		Debug.Log("Step "+parents.Count+" new  "+articule.Length);

		for( int i = 0; i < parents.Count; i++ ) {
			articule[i] = Instantiate( CloneGO );
			Debug.Log ("go1");
			articule[i].SetParent( Target );
			articule[i].position = parents[i].position;
			articule[i].rotation = parents[i].rotation;
		}
		if( deleteAfter )
			foreach( Transform o in parents )
				DestroyImmediate( o.gameObject );
		Debug.Log ("Finish");
	}
}
