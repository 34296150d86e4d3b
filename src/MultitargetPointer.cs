/*
 * Shows an arrow above each tracked target that is close enough to basePos. The targets, arrows
 * and displacement lists run in parallel by index. Adding targets spawns arrows as needed and
 * recomputes each target's height offset. LateUpdate prunes destroyed targets, then places or
 * hides each arrow, and also hides surplus arrows. Arrows go back to the pool only through
 * ClearTargets.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultitargetPointer : MonoBehaviour
{
	public static MultitargetPointer I;

	[SerializeField]
	private GameObject prefabArrow;

	[SerializeField]
	private Transform FLCam;

	[SerializeField]
	private List<Transform> targets = new List<Transform>(10);

	private List<Transform> arrows = new List<Transform>(10);

	private List<Vector3> displacement = new List<Vector3>(10);

	[SerializeField]
	private float dist = 25f;

	public Transform basePos;

	private Renderer[] tempRens;

	private float[] tempY;

	private void Awake()
	{
		I = this;
	}

	private void Start()
	{
		CheckArrowCount();
		UpdateDisplacement();
	}

	public void AddTarget(Transform targ)
	{
		targets.Add(targ);
		CheckArrowCount();
		UpdateDisplacement();
	}

	public void AddTargets(Transform[] targ)
	{
		targets.AddRange(targ);
		CheckArrowCount();
		UpdateDisplacement();
	}

	public void ClearTargets()
	{
		targets.Clear();
		foreach (Transform arrow in arrows)
		{
			arrow.Recycle();
		}
		arrows.Clear();
	}

	public void RemoveTarget(Transform targ)
	{
		targets.Remove(targ);
		UpdateDisplacement();
	}

	public void RemoveTargets(Transform[] targ)
	{
		for (int i = 0; i < targ.Length; i++)
		{
			int index = targets.IndexOf(targ[i]);
			if (index != -1)
			{
				targets.RemoveAt(index);
			}
		}
		UpdateDisplacement();
	}

	private void CheckArrowCount()
	{
		while (targets.Count > arrows.Count)
		{
			// The arrow list only grows here; arrows left over after removals are reused by index
			// or hidden in LateUpdate.
			arrows.Add(prefabArrow.Spawn(TransUtil.V3Zero, Quaternion.Euler(-90f, 0f, 0f), base.transform).transform);
		}
	}

	private void UpdateDisplacement()
	{
		while (displacement.Count < targets.Count)
		{
			displacement.Add(default(Vector3));
		}
		for (int i = 0; i < targets.Count; i++)
		{
			tempRens = targets[i].GetComponentsInChildren<Renderer>();
			tempY = new float[tempRens.Length];
			for (int j = 0; j < tempRens.Length; j++)
			{
				// Measures the top of each non-particle renderer relative to the target pivot,
				// with padding: a bounds center 1 above the pivot and extents.y of 1 give 1 + 1.2
				// + 0.5 = 2.7. Particle renderers get negative infinity so that Max ignores them.
				tempY[j] = ((tempRens[j].GetComponent<ParticleSystem>() == null) ? ((tempRens[j].bounds.center - targets[i].position).y + tempRens[j].bounds.extents.y * 1.2f + 0.5f) : float.NegativeInfinity);
			}
			displacement[i] = new Vector3(0f, Mathf.Max(tempY), 0f);
		}
	}

	private void LateUpdate()
	{
		bool removedAny = false;
		// Walks backwards so RemoveAt does not shift entries still to be visited; destroyed Unity
		// objects compare equal to null.
		for (int k = targets.Count - 1; k >= 0; k--)
		{
			if (targets[k] == null)
			{
				targets.RemoveAt(k);
				removedAny = true;
			}
		}
		if (removedAny)
		{
			UpdateDisplacement();
		}
		for (int i = 0; i < targets.Count; i++)
		{
			// dist is compared with the squared distance, so 25 means within 5 units.
			if ((targets[i].position - basePos.position).sqrMagnitude < dist)
			{
				arrows[i].position = targets[i].position + displacement[i];
				if (!arrows[i].gameObject.activeSelf)
				{
					arrows[i].gameObject.SetActive(value: true);
				}
			}
			else if (arrows[i].gameObject.activeSelf)
			{
				arrows[i].gameObject.SetActive(value: false);
			}
		}
		for (int j = targets.Count; j < arrows.Count; j++)
		{
			if (arrows[j].gameObject.activeSelf)
			{
				arrows[j].gameObject.SetActive(value: false);
			}
		}
	}
}
