/*
 * Keeps a particle mesh facing each rendering camera by rewriting its vertices before every
 * render. Awake gives the renderer its own copy of the mesh, so the shared mesh asset is left
 * untouched. It also stores the original vertices as the fixed source for every rotation.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystemRenderer))]
public class WFX_ParticleMeshBillboard : MonoBehaviour {
	
	private Mesh mesh;
	private Vector3[] vertices;
	private Vector3[] rvertices;

	void Awake() {
		mesh = Instantiate( GetComponent<ParticleSystemRenderer>().mesh ) as Mesh;
		GetComponent<ParticleSystemRenderer>().mesh = mesh;

		vertices = new Vector3[ mesh.vertices.Length ];
		for( int i = 0; i < vertices.Length; i++ ) {
			vertices[i] = mesh.vertices[i];
		}

		rvertices = new Vector3[ vertices.Length ];
	}

	void OnWillRenderObject () {
		if( mesh == null || Camera.current == null ) return;
		// Rotates the original vertices into the camera's orientation, then by the inverse object
		// rotation. The object's own rotation cancels out, so the mesh faces the camera in world
		// space.
		Quaternion rotation1 = Quaternion.LookRotation( Camera.current.transform.forward, Camera.current.transform.up );
		Quaternion rotation2 = Quaternion.Inverse( transform.rotation );
		for( int i = 0; i < rvertices.Length; i++ ) {
			rvertices[i] = rotation1 * vertices[i];
			rvertices[i] = rotation2 * rvertices[i];
		}
		// Runs once per camera that renders the object, so the mesh keeps the orientation set for
		// the last camera.
		mesh.vertices = rvertices;
	}	
}
