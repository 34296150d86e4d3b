/*
 * Moves an owl during a cutscene. Fly records the start pose and target and crossfades into the
 * fly animation. SetAnimTime then sets the duration and starts the flight, which Update advances
 * each frame until it ends. SetAnimTime must come after Fly, because Update reads m_Target.
 * FlyFast instead parents the owl to a target at its local origin in the hold pose, and RotateFast
 * turns it to face a point at once.
 */
using UnityEngine;

namespace Tutorial
{
	public class OwlInCutScene : MonoBehaviour
	{
		private Transform		m_Me;
		private Animator		m_Animator;

		private bool			m_IsFlying;

		private Vector3			m_StartPosition;
		private Quaternion		m_StartRotation;
		private Transform		m_Target;
		private Transform		m_LookTarget;

		private float			m_Time;
		private float			CurrentTime;

		private void Awake()
		{
			m_Me = transform;
			m_Animator = GetComponent<Animator>();
		}

		public void Fly(Transform target)
		{
			m_Target = target;
			m_Animator.CrossFade("creature_owl_fly", 0.2f);
			m_StartPosition = m_Me.position;
			m_StartRotation = m_Me.rotation;
		}

		public void SetAnimTime(float time)
		{
			m_Time = time;
			CurrentTime = 0;
			m_IsFlying = true;
		}

		private void EndFly()
		{
			m_LookTarget = null;
			m_Target = null;
			m_IsFlying = false;
		}

		public void FlyFast(Transform target)
		{
			EndFly();
			transform.SetParent(target, true);
			m_Me.localPosition = Vector3.zero;
			m_Me.localRotation = Quaternion.identity;
			m_Animator.Play("creature_owl_hold");
		}

		public void SetLookTarget(Transform target)
		{
			m_LookTarget = target;
		}

		public void RotateFast(Transform target)
		{
			m_Me.LookAt(target.position);
		}

		private void LerpRotation()
		{
			if (m_LookTarget == null)
			{
				// Rotation uses twice the move's progress, so the owl fully faces its target
				// halfway through (CurrentTime 0.5); Quaternion.Lerp clamps anything above 1.
				m_Me.rotation = Quaternion.Lerp(m_StartRotation, Quaternion.LookRotation(m_Target.position - m_StartPosition), CurrentTime * 2);
			}
			else
			{
				m_Me.rotation = Quaternion.Lerp(m_StartRotation, Quaternion.LookRotation(m_LookTarget.position - m_StartPosition), CurrentTime * 2);
			}
		}


		public void CrossFadeToHold()
		{
			m_Animator.CrossFade("creature_owl_hold", 0.2f);
		}

		public void CrossFadeToAnim(string anim)
		{
			m_Animator.CrossFade(anim, 0.2f);
		}

		private void LerpTranslate()
		{
			// Vector3.Slerp treats both positions as vectors from the world origin, so the path
			// bends around that origin instead of running straight.
			m_Me.position = Vector3.Slerp(m_StartPosition, m_Target.position, CurrentTime);
		}

		private void Update()
		{
			if (m_IsFlying)
			{
				// CurrentTime rises from 0 to 1 over m_Time seconds; with m_Time 2 it gains 0.5
				// per second.
				CurrentTime += Time.deltaTime * 1 / m_Time;				
				LerpTranslate();
				LerpRotation();
				if (CurrentTime >= 1)
				{
					EndFly();
				}
			}
		}
	}

}
