/*
 * Editor context-menu tool that names each direct child from the template and its zero-based
 * index, so the third child becomes Object (2).
 */
using UnityEngine;

public class RenameChildren : MonoBehaviour {
	
	public string template = "Object ({0})";

	[ContextMenu("Rename")]
	void Rename() {
		for( int i = transform.childCount-1; i > -1; i-- ) {
			transform.GetChild( i ).name = string.Format( template, i );
		}
	}
}
