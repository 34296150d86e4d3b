/*
 * Holds a single Transform reference in its TF field.
 */
using UnityEngine;

public class IgnoreObjectInfo {
	public Transform TF;
}
