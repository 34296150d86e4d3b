/*
 * Raises Slide once per press when a drag moves far enough from the press point in the configured
 * direction. A press from None or Stop records the start point and enters Start, and each drag in
 * Start measures the offset. Firing the event moves the state to Slide, so later drags are ignored
 * until the pointer is lifted, which sets Stop. Losing application focus sets None, and disabling
 * resets the state to Stop.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class UISlideEvent : MonoBehaviour, IPointerDownHandler, IPointerUpHandler, IDragHandler
{
	private enum TypeSlide
	{
		SM,
		Pixel
	}

	private enum TypeCheckSlide
	{
		Both,
		X,
		Y
	}

	private enum TypeCheckDirectionSlide
	{
		None,
		Positive,
		Negative,
		Null
	}

	private enum State
	{
		None,
		Stop,
		Start,
		Slide
	}

	[SerializeField]
	[Tooltip("Размер слайда в пикселях")]
	private float m_DistanceToSlideInPixel = 50f;

	[SerializeField]
	[Tooltip("Размер слайда в сантиметрах")]
	private float m_DistanceToSlideInSm = 1f;

	[SerializeField]
	private TypeSlide m_Type;

	[SerializeField]
	private TypeCheckSlide m_TypeCheck;

	[SerializeField]
	private TypeCheckDirectionSlide m_DirectionForX;

	[SerializeField]
	private TypeCheckDirectionSlide m_DirectionForY;

	private Vector2 startPos;

	private Vector2 lastPos;

	private State state;

	/// <summary>
	/// A value below 1 means Screen.dpi has not been read yet.
	/// </summary>
	private float dpi = -1f;

	public event System.Action Slide;

	void IPointerDownHandler.OnPointerDown(PointerEventData eventData)
	{
		if (state == State.None || state == State.Stop)
		{
			startPos = eventData.pressPosition;
			state = State.Start;
		}
	}

	void IPointerUpHandler.OnPointerUp(PointerEventData eventData)
	{
		if (state != State.None && state != State.Stop)
		{
			startPos = eventData.pressPosition;
			state = State.Stop;
		}
	}

	void IDragHandler.OnDrag(PointerEventData eventData)
	{
		// Only checked in Start; after a slide fires the state is Slide and further drags are
		// ignored.
		if (state == State.Start)
		{
			lastPos = eventData.position;
			CheckSlide();
		}
	}

	private void SetDefault()
	{
		state = State.Stop;
		startPos = (lastPos = Vector2.zero);
	}

	private void OnDisable()
	{
		SetDefault();
	}

	private void OnApplicationFocus(bool focus)
	{
		if (!focus)
		{
			// Dropping to None still lets the next press begin a new slide.
			state = State.None;
		}
	}

	private void CheckSlide()
	{
		if (CheckDirection(lastPos - startPos))
		{
			float sqrDist = 0f;
			switch (m_TypeCheck)
			{
			case TypeCheckSlide.Both:
				// Squared distances avoid a square root; CheckDistance squares its thresholds to
				// match.
				sqrDist = (lastPos.x - startPos.x) * (lastPos.x - startPos.x) + (lastPos.y - startPos.y) * (lastPos.y - startPos.y);
				break;
			case TypeCheckSlide.X:
				sqrDist = (lastPos.x - startPos.x) * (lastPos.x - startPos.x);
				break;
			case TypeCheckSlide.Y:
				sqrDist = (lastPos.y - startPos.y) * (lastPos.y - startPos.y);
				break;
			}
			CheckDistance(sqrDist);
		}
	}

	private TypeCheckDirectionSlide CalculateDirectionType(float dirAxis)
	{
		TypeCheckDirectionSlide result = TypeCheckDirectionSlide.Null;
		// Movement within ±0.01 pixels on an axis counts as Null. None is never returned, so an
		// axis set to None never matches.
		bool isPositive = dirAxis > 0.01f;
		bool isNegative = dirAxis < -0.01f;
		if (isPositive || isNegative)
		{
			if (isPositive)
			{
				result = TypeCheckDirectionSlide.Positive;
			}
			else if (isNegative)
			{
				result = TypeCheckDirectionSlide.Negative;
			}
		}
		return result;
	}

	private bool CheckDirection(Vector2 dir)
	{
		bool result = false;
		TypeCheckDirectionSlide directionX = CalculateDirectionType(dir.x);
		TypeCheckDirectionSlide directionY = CalculateDirectionType(dir.y);
		if (m_TypeCheck == TypeCheckSlide.Both)
		{
			// With Both, each axis must match exactly, so Positive X with Null Y fires only while
			// Y stays inside that dead zone.
			result = (directionX == m_DirectionForX && directionY == m_DirectionForY);
		}
		else if (m_TypeCheck == TypeCheckSlide.X)
		{
			result = (directionX == m_DirectionForX);
		}
		else if (m_TypeCheck == TypeCheckSlide.Y)
		{
			result = (directionY == m_DirectionForY);
		}
		return result;
	}

	private void CheckDistance(float sqrDist)
	{
		bool isSlide = false;
		switch (m_Type)
		{
		case TypeSlide.Pixel:
			// With a 50-pixel setting, sqrDist must exceed 2500.
			isSlide = (sqrDist > m_DistanceToSlideInPixel * m_DistanceToSlideInPixel);
			break;
		case TypeSlide.SM:
		{
			if (dpi < 1f)
			{
				// Screen.dpi reports 0 when the value is unknown, so anything below 1 falls back
				// to 1; the result is cached for later calls.
				dpi = Screen.dpi;
				if (dpi < 1f)
				{
					dpi = 1f;
				}
			}
			float cmPerPixelX = 2.54f / dpi;
			float cmPerPixelY = 2.54f / dpi;
			// Both factors convert pixels to centimetres: at 254 dpi a pixel is 0.01 cm, so the 1
			// cm default needs a drag of more than 100 pixels.
			float sqrDistInSm = sqrDist * (cmPerPixelX * cmPerPixelY);
			isSlide = (sqrDistInSm > m_DistanceToSlideInSm * m_DistanceToSlideInSm);
			break;
		}
		}
		if (isSlide)
		{
			state = State.Slide;
			if (Slide != null)
			{
                Slide();
			}
		}
	}
}
