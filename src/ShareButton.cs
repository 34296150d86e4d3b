/*
 * Deactivates its own GameObject on Awake; DoAction has an empty body.
 */
using UnityEngine;

public class ShareButton : MonoBehaviour {
	void Awake()
	{
		gameObject.SetActive(false);
	}

	public void DoAction()
	{
	}
}
