/*
 * Holds a mesh, material and Cap transform assigned in the Inspector for a model.
 */
using UnityEngine;

// Official name: ModelDataPrefab
public class ModelDataPrefab : MonoBehaviour
{
    public Mesh Mesh;

    public Material Material;

    public Transform Cap;
}
