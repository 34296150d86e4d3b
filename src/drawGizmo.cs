/*
 * Draws a red 3x20x3 box over each direct child in the editor, raised by 10 so the box's bottom
 * sits at the child's height.
 */
using UnityEngine;

public class drawGizmo : MonoBehaviour {

#pragma warning disable 
	private void OnDrawGizmos () {
        Gizmos.color = Color.red;


        Vector3 scl = new Vector3(3,20,3);
        for (int i = 0; i < transform.childCount; i++)
        {
            Vector3 temp = transform.GetChild(i).position; temp.y += 10;
            Gizmos.DrawCube(temp, scl);
        }
		
	}
}
