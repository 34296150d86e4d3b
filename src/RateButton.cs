/*
 * Activates its own GameObject on Awake; DoAction has an empty body.
 */
using UnityEngine;

public class RateButton : MonoBehaviour {
	void Awake()
	{
		gameObject.SetActive(true);
	}

	public void DoAction()
	{
	}
}
