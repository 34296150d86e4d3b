/*
 * Fades a Text's alpha from 0 to 1 over about half a second, then hides the object after a delay
 * of 10 seconds by default. Each Show stops any running fade and pending hide, so repeated calls
 * restart the cycle.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;

public class FadeText : MonoBehaviour {

	private Text _text;

	public string Text
	{
		get
		{
			return _text.text;
		}
		set
		{
			_text.text = value;
		}
	}

	Color tmpColor;

	void Awake()
	{
		_text = GetComponent<Text>();

		// The Text sits on this object, so this hides the component's own GameObject until Show.
		_text.gameObject.SetActive(false);

		tmpColor = _text.color;
	}

	public void Show()
	{
		gameObject.SetActive(true);

		StopAllCoroutines();
		CancelInvoke();
		StartCoroutine(ShowFade(10));
	}

	public void Show(float time)
	{
		gameObject.SetActive(true);

		StopAllCoroutines();
		CancelInvoke();
		StartCoroutine(ShowFade(time));
	}

	public void Hide()
	{
		gameObject.SetActive(false);
	}

	IEnumerator ShowFade(float time)
	{
		tmpColor.a = 0;
		_text.color = tmpColor;

		while (tmpColor.a < 1)
		{
			// Alpha rises by 2 per second; at 60 fps it takes about 30 frames.
			tmpColor.a += Time.deltaTime * 2f;

			_text.color = tmpColor;

			yield return new WaitForEndOfFrame();
		}

		Invoke("Hide", time);
	}
}
