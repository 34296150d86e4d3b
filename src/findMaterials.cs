/*
 * Editor context-menu tool that logs how many MeshRenderers on active objects below this one use
 * each of three materials.
 */
using UnityEngine;

public class findMaterials : MonoBehaviour {

	public Material mat1;
	public Material mat2;
	public Material mat3;

	int mi1;
	int mi2;
	int mi3;

	[ContextMenu("FIND MATERIALS")]
	void FindMaterials () {
		mi1=mi2=mi3 = 0;
		MeshRenderer[] renderer = GetComponentsInChildren<MeshRenderer>();
		for( int i = renderer.Length-1; i >= 0; i-- ) {

			// Uses a prefix match, so a material name with an added suffix still counts. One
			// renderer can count for several materials if their names share a prefix. All three
			// material fields must be set.
			if( renderer[i].sharedMaterial.name.StartsWith( mat1.name ) ) mi1++;
			if( renderer[i].sharedMaterial.name.StartsWith( mat2.name ) ) mi2++;
			if( renderer[i].sharedMaterial.name.StartsWith( mat3.name ) ) mi3++;
		}
		Debug.Log("MAT1: "+mi1+", MAT2: "+mi2+", MAT3: "+mi3);
	}
}
