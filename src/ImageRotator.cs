/*
 * Plays a looping UI idle animation on an Image by rocking it about its z axis and cycling through
 * a sprite list. The coroutine is started by name on enable, after the saved starting rotation is
 * restored, and stopped by the same name on disable. Each step turns the image by 2.5 degrees and
 * reverses direction once the tracked angle leaves the 130 to 160 range. Every 0.2 seconds the
 * next sprite is shown.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ImageRotator: MonoBehaviour
{
	Image image;
	public Sprite[] AnimationSprites;
	Quaternion startRotation;
	float dx;
	float minDx = 130f, maxDx = 160f;
	RectTransform imageRect;
	YieldInstruction yi;

	void Awake()
	{
		image = GetComponent<Image>();
		imageRect = image.rectTransform;
		startRotation = imageRect.localRotation;
	}


	void OnEnable()
	{
		imageRect.localRotation = startRotation;
		// Started by its string name so that StopCoroutine with the same string in OnDisable can
		// stop it.
		StartCoroutine("Animate");
	}


	void OnDisable()
	{
		StopCoroutine("Animate");
	}

	IEnumerator Animate()
	{
		// Tracks the world z angle by adding up each step instead of reading it back. Example:
		// from 158, two steps give 160.5, which is above 160, so the speed flips to -2.5.
		dx = imageRect.rotation.eulerAngles.z;
		var timer = 0f;
		var speed = 2.5f;
		// The wait length is fixed at the frame time measured when the coroutine starts and is not
		// updated later.
		yi = new WaitForSeconds(Time.deltaTime);
		int counter = 0;
		while (true)
		{
			yield return yi;

			imageRect.Rotate(0, 0, speed);
			dx += speed;
			if (dx > maxDx || dx < minDx)
			{
				speed = -speed;
			}

			timer += Time.deltaTime;
			if (timer >= 0.2f)
			{
				counter++;
				// The counter is advanced before use, so the first swap shows sprite 1 and the
				// sequence wraps back to 0 after the last one. An empty array would throw here.
				if (counter >= AnimationSprites.Length)
				{
					counter = 0;
				}
				image.sprite = AnimationSprites[counter];
				timer = 0f;
			}
		}
	}
}
