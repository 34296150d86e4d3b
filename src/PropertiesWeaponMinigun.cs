/*
 * Drives a minigun that must spin up before firing. Each Fire call marks the trigger held for the
 * current frame and starts the Rotating coroutine if it is idle. Rotating raises or lowers a
 * normalized spin speed every frame and moves the gun to Ready only at full speed with ammo in the
 * cage. While Ready, Fire turns the frame time into a shot count, spawns projectiles and takes
 * ammo. Reload sets the Reload state, which Rotating never overwrites until TimeToReload finishes.
 */
using UnityEngine;
using System.Collections;

public class PropertiesWeaponMinigun : PropertiesWeapon {

	private float m_ResidueTime;
	private IviewFireArmMinigun m_ViewControlMinigun;
	private Coroutine m_Rotating;
	private bool m_StillFire;
	
	/// <summary>
	/// Callers must call this every frame the trigger is held, because Rotating clears m_StillFire
	/// after each frame and starts spinning down otherwise.
	/// </summary>
	public override bool Fire() {

		m_StillFire = true;

		if (m_Rotating == null) {
			m_Rotating = StartCoroutine (Rotating ());
		}

		if (SG != StateGun.Ready) {
			return false;
		}

		int multiplier = 1;

		// When one shot takes longer than a frame, the TimeToBetweenShot coroutine paces single
		// shots. Otherwise the frame time plus leftover time is split into whole shots, which are
		// capped by the ammo in the cage.
		if(weaponInfo.FireTime > TimeManager.TimeDeltaTime) {
			curAction = StartCoroutine(TimeToBetweenShot());
		} else {
			// For example, FireTime 0.01 and delta 0.025 with no residue gives 2 shots and leaves
			// 0.005 for the next frame.
			multiplier = (int)((TimeManager.TimeDeltaTime + m_ResidueTime) / weaponInfo.FireTime);						// Создать несколько выстрелов за первую очередь
			m_ResidueTime = (TimeManager.TimeDeltaTime + m_ResidueTime) % weaponInfo.FireTime;							// Вычислить остаточное время
			int AmmoInCage = weaponInfo.Ammo.CurCountAmmoInCage;

			if(AmmoInCage < multiplier) {
				multiplier = AmmoInCage;
			}
		}

		// Если патроны не закончились
		if (!weaponInfo.IsEmptyCage) {
			// Если патрон(ы) создался(ись), то отнимаем и запускаем визуальную и звуковую часть
			if (CreateBullet (multiplier)) {
				weaponInfo.AddCageAmmo (-multiplier);
				m_ViewControlMinigun.PlayShot ();
			}
		}

		return true;
	}

	void Awake () {
		base.Awake();
		m_ViewControlMinigun = m_ViewControl as IviewFireArmMinigun;
	}

	IEnumerator Rotating () {
		RotatingParams rotParams = m_ViewControlMinigun.MinigunRotatingParams;
		
		float currentSpeed = 0.01f;
		// Speed starts just above zero so the loop runs. It ends once a spin-down reaches 0, and
		// then the next Fire starts a new coroutine.
		while(currentSpeed > 0) {

			if (GameController.Paused) {
				yield return null;
				continue;
			}

			bool emptyCage = weaponInfo.IsEmptyCage;

			// The speed changes by 1/PreAttackDelay per second while firing. With a PreAttackDelay
			// of 0.5, full speed is reached in 0.5 s.
			float addSpeed = ((m_StillFire) ? (1f / weaponInfo.Info.PreAttackDelay) : (1f / weaponInfo.Info.PostAttackDelay)) * TimeManager.TimeDeltaTime;
			currentSpeed = Mathf.Clamp01(m_StillFire ? currentSpeed + addSpeed : currentSpeed - addSpeed);

			if(!emptyCage && currentSpeed >= 1f) {
				SG = StateGun.Ready;
			} else if(SG != StateGun.Reload) {
				SG = StateGun.Busy;
			}

			rotParams.NormalizedSpeed = currentSpeed;
			rotParams.IsFire = m_StillFire && !emptyCage;
			// The view's setter only redraws. It works because rotParams is the same object the
			// view's getter returned.
			m_ViewControlMinigun.MinigunRotatingParams = rotParams;


			m_StillFire = false;
			yield return null;
		}

		m_Rotating = null;
	}

	public override bool Reload () {

		if(weaponInfo.IsFullCage) {
			return false;
		}

		m_ViewControlMinigun.PlayReload ();
		curAction = StartCoroutine (TimeToReload ());

		return true;
	}

	private IEnumerator TimeToReload() {

		SG = StateGun.Reload;
		yield return YI_ttra;
		SG = StateGun.Busy;
		SetAmmoInCage();
	}

	public void SetDefaultState( bool completeCurrent ) {
		SG = StateGun.Busy;
	}

	protected override void OnEnable() {
		SG = StateGun.Busy;
	}

	protected bool CreateBullet (int multiplier) {

		IProjectile createdBullet;
		Vector3 deltaEulerAngles;

		Vector3 pos;
		Quaternion dir;
		m_ViewControlMinigun.AimPoint.GetInfo(out pos, out dir);

		Vector3 bulletDir;

		bool successeCreateBullet = false;

		// Extra shots in a frame multiply the damage of each projectile instead of spawning more
		// projectiles. Each projectile also widens the dispersion.
		for(int i = 0; i < weaponInfo.Info.ProjsPerShot; i++) {

			successeCreateBullet = m_BulletFactory.TryGet(out createdBullet);
			if(!successeCreateBullet) {
				continue;
			}

			deltaEulerAngles = MathUtils.RandomVectorInsideCone2(CurDispersion);
			bulletDir = dir * deltaEulerAngles;
			AddCurDispersion(weaponInfo.DispersionStep);

			pd.Damage = weaponInfo.Info.Damage * multiplier;

			createdBullet.Set(ref pos, ref bulletDir, ref pd);
		}

		// This reports only whether the last TryGet succeeded.
		return successeCreateBullet;
	}
}
