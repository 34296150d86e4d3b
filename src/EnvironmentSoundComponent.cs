/*
 * Plays looping, non-spatial ambient sound for the current zone on one audio source taken from the
 * audio controller, tracked by a small state machine. Fades run as coroutines on unscaled time. A
 * zone change fades out, swaps the clip and fades back in. A requested zone waits in m_NextZone
 * until ReplaceSound applies it. Getting into a vehicle forces silence, and getting out forces the
 * sound back.
 */
using System.Collections;
using UnityEngine;

public class EnvironmentSoundComponent : MonoSingleton<EnvironmentSoundComponent>
{
	public enum AmbientSoundZone
	{
		City = 0,
		Forest = 1,
		Empty = 2,
		None = 3,
	}

	enum State
	{
		Stop,
		ChangeFadeOut,
		ChangeFadeIn,
		FadeIn,
		FadeOut,
		Play,
	}


	[SerializeField]
	AudioClip[] m_AmbientSoundsClip;
	[SerializeField]
	float m_FadeTime = 0.5f;
	[SerializeField]
	float m_Volume = 0.1f;

	State m_CurrentState;
	AudioSource m_AS;
	Coroutine m_Fade;
	Coroutine m_Change;
	/// <summary>
	/// Empty means no clip is assigned; None in m_NextZone means no zone change is pending.
	/// </summary>
	AmbientSoundZone m_CurrentZone = AmbientSoundZone.Empty;
	AmbientSoundZone m_NextZone = AmbientSoundZone.None;


	void Start()
	{
		AudioController.RegisterFreeSource(out m_AS, false);
		m_AS.spatialBlend = 0f;
		m_AS.loop = true;
		m_AS.volume = 0f;
		// State starts as Stop, so this takes the forced path: volume jumps to m_Volume and the
		// state ends as Play even if no clip is set yet.
		InnerFadeSound(true, true);
	}

	public static void FadeSound(bool fadeIn, bool force)
	{
		if(Can)
			m_I.InnerFadeSound(fadeIn, force);
	}
	public static void ChangeZone(AmbientSoundZone newZone)
	{
		if (Can)
			m_I.InnerChangeZone(newZone);
	}


	void InnerFadeSound(bool fadeIn, bool force = false)
	{
		// Asking for the state that is already settled does nothing.
		if((fadeIn && m_CurrentState == State.Play) || (!fadeIn && m_CurrentState == State.Stop))
			return;

		// The forced path cancels both coroutines and jumps straight to the target volume. EndFade
		// then settles the state as if a fade had finished, so a forced fade-out also stops the
		// source and applies any pending zone.
		if(force)
		{
			StopFade();
			StopChange();

			if(fadeIn)
			{
				m_AS.volume = m_Volume;
				if(m_CurrentZone != m_NextZone && m_NextZone != AmbientSoundZone.None)
				{
					m_AS.Stop();
					ReplaceSound();
				}

				if(m_AS.clip != null)
					m_AS.Play();
			}
			else
			{
				m_AS.volume = 0f;
			}

			m_CurrentState = fadeIn ? State.FadeIn : State.FadeOut;
			EndFade();
			return;
		}

		// The running fade-out coroutine is left going; only the change is cancelled. When that
		// fade ends, EndFade sees FadeOut and stops the source instead of swapping clips.
		if(m_CurrentState == State.ChangeFadeOut && !fadeIn)
		{
			m_CurrentState = State.FadeOut;
			StopChange();
			return;
		}

		if(m_CurrentState == State.ChangeFadeIn && !fadeIn)
		{
			StopChange();
		}

		m_CurrentState = fadeIn ? State.FadeIn : State.FadeOut;
		StopFade();
		
		// Play only from silence; a non-zero volume means the source is already playing.
		if(m_AS.clip != null && m_AS.volume == 0f && fadeIn)
			m_AS.Play();

		if(m_AS.clip != null)
			m_Fade = StartCoroutine(Fade(fadeIn));
		else
			EndFade();
	}
	IEnumerator Fade(bool fadeIn)
	{
		// Speed is in fractions of full volume per second: m_FadeTime 0.5 gives 2, a full fade in
		// half a second. A zero time finishes in one step.
		float speed = m_FadeTime > 0f ? 1f / m_FadeTime : float.MaxValue;
		float sign = fadeIn ? 1f : -1f;
		// The fade resumes from the current level: volume 0.05 of 0.1 gives timer 0.5, so a
		// reversed fade takes only the remaining half.
		float timer = m_AS.volume / m_Volume;
		do
		{
			timer += TimeManager.UnscaledDeltaTime * speed * sign;
			timer = Mathf.Clamp01(timer);
			m_AS.volume = Mathf.Lerp(0f, m_Volume, timer);

			yield return null;
		}
		while(timer > 0f && timer < 1f);

		m_Fade = null;
		EndFade();
	}
	/// <summary>
	/// Moves the state on once a fade has finished; after a change's fade-out it swaps the clip and
	/// starts it silent for the fade-in.
	/// </summary>
	void EndFade()
	{
		if(m_CurrentState == State.FadeIn)
		{
			m_CurrentState = State.Play;
		}
		else if(m_CurrentState == State.FadeOut)
		{
			m_CurrentState = State.Stop;
			m_AS.Stop();
			ReplaceSound();
		}
		else if(m_CurrentState == State.ChangeFadeOut)
		{
			ReplaceSound();
			if(m_AS.clip != null)
				m_AS.Play();
			m_CurrentState = State.ChangeFadeIn;
		}
		else if(m_CurrentState == State.ChangeFadeIn)
		{
			m_CurrentState = State.Play;
		}
	}

	void InnerChangeZone(AmbientSoundZone newZone)
	{
		if(newZone == AmbientSoundZone.None)
			return;

		m_NextZone = newZone;
		// While fading out, the pending zone is applied when the fade ends, through EndFade.
		if(m_CurrentState == State.FadeOut || m_CurrentState == State.ChangeFadeOut)
			return;

		if(m_CurrentState == State.Stop)
		{
			ReplaceSound();
			return;
		}

		// An interrupted fade-in restarts as a change from whatever volume it had reached.
		if (m_CurrentState == State.FadeIn || m_CurrentState == State.ChangeFadeIn)
		{
			StopFade();
			StopChange();
		}

		m_CurrentState = State.ChangeFadeOut;
		m_Change = StartCoroutine(Change());
	}
	IEnumerator Change()
	{
		// With no clip playing there is nothing to fade out, so the clip is swapped at once
		// through EndFade.
		if (m_CurrentZone != AmbientSoundZone.Empty)
		{
			yield return m_Fade = StartCoroutine(Fade(false));
		}
		else
		{
			m_AS.volume = 0f;
			EndFade();
		}

		// This checks the zone that EndFade has just swapped in.
		if (m_CurrentZone != AmbientSoundZone.Empty)
		{
			yield return m_Fade = StartCoroutine(Fade(true));
		}
		else
		{
			m_AS.volume = m_Volume;
			EndFade();
		}

		m_Change = null;
	}
	void StopFade()
	{
		if(m_Fade != null)
		{
			StopCoroutine(m_Fade);
			m_Fade = null;
		}
	}
	void StopChange()
	{
		if (m_Change != null)
		{
			StopCoroutine(m_Change);
			m_Change = null;
		}
	}

	void ReplaceSound()
	{
		// Asking for the zone already in use clears the pending request.
		if (m_CurrentZone == m_NextZone)
			m_NextZone = AmbientSoundZone.None;

		if (m_NextZone == AmbientSoundZone.None)
			return;

		if(m_NextZone == AmbientSoundZone.Empty)
		{
			m_AS.clip = null;
		}
		else
		{
			// The enum value is the array index, so clips must be ordered City then Forest.
			m_AS.clip = m_AmbientSoundsClip[(int)m_NextZone];
		}
		
		m_CurrentZone = m_NextZone;
		m_NextZone = AmbientSoundZone.None;
	}
	

	void OnGetInVehicle(VehicleInfo sender)
	{
		InnerFadeSound(false, true);
	}
	void OnGetOutOfVehicle(VehicleInfo sender)
	{
		InnerFadeSound(true, true);
	}
	/// <summary>
	/// PlayerController.I must exist before this object is enabled.
	/// </summary>
	void OnEnable()
	{
		PlayerController.I.VehicleControl.InVeh += OnGetInVehicle;
		PlayerController.I.VehicleControl.OutVeh += OnGetOutOfVehicle;
	}
	void OnDisable()
	{
		PlayerController.I.VehicleControl.InVeh -= OnGetInVehicle;
		PlayerController.I.VehicleControl.OutVeh -= OnGetOutOfVehicle;
	}
}
