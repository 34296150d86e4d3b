/*
 * Editor context-menu tool that bakes every skinned mesh under this object into a static mesh. The
 * baked meshes are merged into one MeshRenderer per shared material, and the skinned renderers are
 * hidden. UnFreeze shows the skinned renderers again. Each combined object is a child of this
 * transform with an identity local pose, so the matrices below map each baked mesh into this
 * object's local space.
 */
using UnityEngine;
using System.Collections.Generic;

public class CombineSkinnedMesh : MonoBehaviour {
	
	[ContextMenu("Freeze")]
	void Freeze() {
		SkinnedMeshRenderer[] skinnedMeshRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();

		// Renderers that share a material end up in one combined mesh.
		Dictionary<Material, List<CombineInstance>> combine = new Dictionary<Material, List<CombineInstance>>();
		for( int i = 0; i < skinnedMeshRenderers.Length; i++ ) {
			if( !combine.ContainsKey( skinnedMeshRenderers[i].sharedMaterial ) ) {
				combine.Add( skinnedMeshRenderers[i].sharedMaterial, new List<CombineInstance>() );
			}
			List<CombineInstance> combineInstances = combine[skinnedMeshRenderers[i].sharedMaterial];
			Mesh mesh = new Mesh();
			// Captures the current animated pose into a new mesh.
			skinnedMeshRenderers[i].BakeMesh( mesh );
			CombineInstance combineInstance = new CombineInstance();
			combineInstance.mesh = mesh;
			Matrix4x4 super = transform.worldToLocalMatrix;
			Vector3 scaleError = skinnedMeshRenderers[i].transform.parent.localScale;
			Vector3 son = skinnedMeshRenderers[i].transform.localScale;
			// Divides out the local scale of the renderer and of its parent: parent 2 and own 2
			// give 0.25 per axis, parent 2 and own 0.5 give 1. Each renderer needs a parent and no
			// zero scale component.
			scaleError.x = 1f / scaleError.x / son.x;
			scaleError.y = 1f / scaleError.y / son.y;
			scaleError.z = 1f / scaleError.z / son.z;
			Matrix4x4 child = Matrix4x4.TRS( Vector3.zero, Quaternion.Euler( Vector3.zero ), scaleError );
			// Maps from renderer space to world space, then from world space into this object's
			// local space.
			combineInstance.transform = super * skinnedMeshRenderers[i].localToWorldMatrix * child;
			combineInstances.Add( combineInstance );
			skinnedMeshRenderers[i].enabled = false;
		}
		foreach( KeyValuePair<Material, List<CombineInstance>> kvp in combine ) {
			GameObject go = new GameObject( "Combined Mesh - " + kvp.Key.name );
			go.transform.parent = transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			go.transform.localRotation = Quaternion.Euler( Vector3.zero );
			MeshFilter meshFilter = go.AddComponent<MeshFilter>();
			meshFilter.mesh = new Mesh();
			// mergeSubMeshes and useMatrices are both true, so every instance lands in one submesh
			// at its transformed position.
			meshFilter.sharedMesh.CombineMeshes( kvp.Value.ToArray(), true, true );
			MeshRenderer meshRenderer = go.AddComponent<MeshRenderer>();
			meshRenderer.material = kvp.Key;
		}
	}
	
	[ContextMenu("UnFreeze")]
	void UnFreeze() {
		foreach( var i in GetComponentsInChildren<MeshRenderer>() ) {
			i.enabled = false;
		}
		foreach( var i in GetComponentsInChildren<SkinnedMeshRenderer>() ) {
			i.enabled = true;
		}
	}
}
