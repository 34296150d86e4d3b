/*
 * Drives the minigun's visuals and audio from a shared RotatingParams object. The weapon mutates
 * this object, then assigns it back to trigger ChangeVisualAndSound. That call turns the barrels,
 * sets pitch and volume from the spin speed, and picks between the shot clip and the empty clip.
 */
using UnityEngine;
using System;



[Serializable]
public class ParticleSystemObjs {
	public GameObject GO;
	private AutoDeactiveOrDestroyParticleSystem psControl;
	
	private bool IsInit = false;

	/// <summary>
	/// SetActive does nothing until this has run with a non-null GO.
	/// </summary>
	public void Init() {
		if(GO == null)
			return;
		psControl = GO.GetComponentInChildren<AutoDeactiveOrDestroyParticleSystem>(true);
		IsInit = true;
	}

	public void SetActive(bool state) {

		if(IsInit && psControl != null) {
			psControl.SetActive(state);
		}
	}
}

public class RotatingParams {
	public float NormalizedSpeed;
	public bool IsFire;
}

public class ViewMinigun : ViewGun, IviewFireArmMinigun {

	[SerializeField] private Transform m_Barrels;
	[SerializeField] private float m_MaxSpeed = 3f;
	private Vector3 m_Rotating = new Vector3();
	private RotatingParams m_RotatingParams = new RotatingParams();
	
	public RotatingParams MinigunRotatingParams {
		get { return m_RotatingParams; }
		// The assigned value is discarded, and only the refresh runs.
		set {	ChangeVisualAndSound(); }
	}

	[ContextMenu("ADD AMMO")]
	void addAmmo() {
		PlayerController.I.ControlWeapon.AddWeaponAmmo(WeaponsKinds.M134, 2000, false);
	}
	
	private void ChangeVisualAndSound() {

		if (m_RotatingParams.NormalizedSpeed == 0) {

			AS.Stop();
			return;
		}

		// The barrels turn by m_MaxSpeed degrees per second, scaled by the normalized speed.
		m_Rotating.z += m_MaxSpeed * TimeManager.TimeDeltaTime * m_RotatingParams.NormalizedSpeed;

		m_Barrels.localRotation = Quaternion.Euler(m_Rotating);

		if (settings.Audio) {

			// At speed 0.5, pitch is 0.75 and volume is 0.1. At full speed, the last values set
			// below full speed stay in place.
			if(m_RotatingParams.NormalizedSpeed != 1) {
				AS.pitch = 0.5f + m_RotatingParams.NormalizedSpeed * .5f;
				AS.volume = (m_RotatingParams.NormalizedSpeed / 5);
			}

			// The shot clip plays only at full speed while firing. Any other case switches back to
			// the empty clip.
			if(m_RotatingParams.IsFire && m_RotatingParams.NormalizedSpeed == 1 && AS.clip != AC_Shot) {
				AS.clip = AC_Shot;
			}

			if(m_RotatingParams.NormalizedSpeed < 1 || !m_RotatingParams.IsFire) {
				if(AS.clip != AC_Empty) {
					AS.clip = AC_Empty;
				}
			}

			if(!AS.isPlaying) {
				AS.Play();
			}
		}
	}

	public void PlayReload() {
		if (settings.Audio) {
			AS.PlayOneShot(AC_Reload);
		}
	}

	public void PlayShot() {
		Fire.SetActive(settings.Fire);
	}
}
