/*
 * Plays a particle effect each time its object is enabled, then deactivates the object once the
 * longest main duration among its own and its direct children's particle systems has passed. Awake
 * picks that duration and caches the fixed time step. FixedUpdate counts up from the zero that
 * OnEnable resets and raises a stop flag, which Update then acts on.
 */
using UnityEngine;

public class ControlPS : MonoBehaviour
{
	public ParticleSystem PS;

	private int tempInt;

	private float timeLifePS;

	private float tempTLPS;

	private float timeLifeAS;

	private float tempTLAS;

	private float fixTime;

	private bool isStopPS;

	private GameObject thisGO;

	private void Awake()
	{
		if (PS == null)
		{
			PS = GetComponent<ParticleSystem>();
		}
		if (PS != null)
		{
			timeLifePS = PS.main.duration;
		}
		else
		{
			timeLifePS = 0f;
		}
		if (thisGO == null)
		{
			thisGO = base.gameObject;
		}
		if (base.transform.childCount != 0)
		{
			Transform transform = base.transform;
			// Only direct children are checked. For example, an own duration of 2 and a child's of
			// 3.5 gives 3.5.
			for (int i = 0; i < transform.childCount; i++)
			{
				ParticleSystem component = transform.GetChild(i).GetComponent<ParticleSystem>();
				if (component != null && component.main.duration > timeLifePS)
				{
					timeLifePS = component.main.duration;
				}
			}
		}
		fixTime = Time.fixedDeltaTime;
	}

	public void Active()
	{
		if (thisGO == null)
		{
			base.gameObject.SetActive(true);
		}
		else
		{
			thisGO.SetActive(true);
		}
	}

	private void OnEnable()
	{
		tempTLPS = 0f;
		isStopPS = false;
		if (PS != null)
		{
			PS.Play();
		}
	}

	private void FixedUpdate()
	{
		// Without a particle system the timer never runs, so the object stays active.
		if (isStopPS || !(PS != null))
		{
			return;
		}
		if (tempTLPS < timeLifePS)
		{
			tempTLPS += fixTime;
			return;
		}
		if (!isStopPS)
		{
			isStopPS = true;
		}
	}

	private void Update()
	{
		if (isStopPS)
		{
			// Deactivating here triggers OnEnable's reset on the next activation, so the effect
			// can be reused.
			base.gameObject.SetActive(false);
		}
	}
}
