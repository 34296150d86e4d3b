/*
 * Runs a weapon with a delayed shot as a state machine of Busy, Ready, Reload and BetweenShots,
 * driven by coroutines. Fire starts the between-shot timer and a delayed shot, which spends one
 * round only if a projectile spawned. Reload waits the reload time before refilling the cage.
 * Disabling the component stops every pending action. Initialize must run before firing, since it
 * binds the weapon info, projectile factory, wait times and view anchor.
 */
using System.Collections;
using UnityEngine;

public class PropertiesGrenade : MonoBehaviour, IRangeWeapon, ITracedWeapon, IWeapon3, IInitWeapon<GlobalWeapon> {

	#region Variables

	GlobalWeapon weaponInfo;

	ProjectileData pd = new ProjectileData();

	float CurDispersion;

	/// <summary>
	/// The shot leaves 0.917 s after Fire, while the between-shot timer runs alongside it.
	/// </summary>
	YieldInstruction m_waitFire = new WaitForSeconds(0.917f);
	YieldInstruction YI_ttbs;
	YieldInstruction YI_ttra;

	#endregion

	IOwner m_Owner;

	public IViewFireArm View { get { return m_ViewControl; } }

	public IOwner Owner { get { return m_Owner; } }

	public IAmmo Ammo { get { return weaponInfo; } }

	public IRangeWeaponInfo Info { get { return weaponInfo; } }

	#region AbstractStateMachine

	enum StateGun {
		Busy = 0,
		Ready = 1,
		Reload = 2,
		BetweenShots = 3,
	}

	StateGun SG;

	Coroutine curAction;

	IEnumerator m_lateFireCoroutine;

	void DisableActionsGun() {

		m_ViewControl.FullStopView();

		if (curAction != null) {
			StopCoroutine(curAction);
			curAction = null;
		}

		if (m_lateFireCoroutine != null) {
			StopCoroutine(m_lateFireCoroutine);
			m_lateFireCoroutine = null;
		}

		CurDispersion = 0;
	}

	public void SetBusy() {
		DisableActionsGun();

		SG = StateGun.Busy;
	}

	public void SetForceState(int NewState) {
		StateGun newState = (StateGun)NewState;
		// Setting the current state again does nothing, so any running action is kept.
		if (SG == newState)
			return;
		DisableActionsGun();
		SG = newState;
	}
	
	/// <summary>
	/// Moves straight to Ready without stopping any running coroutine.
	/// </summary>
	public void SetDefaultState(bool completeCurrent) {
		SG = StateGun.Ready;
	}

	#endregion



	IEnumerator LateFire() {
		yield return m_waitFire;
		// The cage is charged only when at least one projectile was spawned; otherwise the
		// empty-shot view plays.
		if (!weaponInfo.IsEmptyCage && CreateBullet()) { // has bullets
			weaponInfo.AddCageAmmo(-1);

			m_ViewControl.PlayShot();
		} else {
			m_ViewControl.PlayEmptyShot();
		}
	}

	public virtual bool Fire() {
		if (SG == StateGun.Ready) {
			curAction = StartCoroutine(TimeToBetweenShot());
			// The shot coroutine is kept as an IEnumerator so DisableActionsGun can stop it
			// separately from curAction.
			m_lateFireCoroutine = LateFire();
			StartCoroutine(m_lateFireCoroutine);
			return true;
		} else {
			return false;
		}
	}

	public virtual void StopFire() {

	}

	IEnumerator TimeToBetweenShot() {
		SG = StateGun.BetweenShots;
		yield return YI_ttbs;
		SG = StateGun.Ready;
	}

	IEnumerator TimeToReload() {
		SG = StateGun.Reload;
		yield return YI_ttra;
		SG = StateGun.Ready;
		SetAmmoInCage();
	}

	public virtual bool Reload() {
		if (SG == StateGun.Ready && !weaponInfo.IsFullCage) {
			m_ViewControl.PlayReload();

			curAction = StartCoroutine(TimeToReload());
			return true;
		}
		return false;
	}

	public void InstantlyReload() {
		// Also works from Reload or BetweenShots, cancelling their timers, but never while Busy.
		if (SG != StateGun.Busy && !weaponInfo.IsFullCage) {
			DisableActionsGun();
			SetAmmoInCage();
			SG = StateGun.Ready;
		}
	}

	public int CanReload {
		get { return SG != StateGun.Reload && !weaponInfo.IsFullCage ? 1 : 0; }
	}

	public int IsReady {
		get { return SG == StateGun.Ready ? 1 : 0; }
	}

	public int IsReload {
		get { return SG == StateGun.Reload ? 1 : 0; }
	}

	public int IsAttack {
		get { return SG == StateGun.BetweenShots ? 1 : 0; }
	}

	public float Vel {
		get { return pd.Speed; }
	}
	
	void SetAmmoInCage() {
		weaponInfo.ReloadCage();
	}

	/// <summary>
	/// Adds the step, then clamps toward the bound in the step's direction: a positive step caps at
	/// MaxDispersion and a negative one floors at MinDispersion. For example, 0.8 plus 0.5 with a
	/// max of 1 gives 1.
	/// </summary>
	void AddCurDispersion(float addDisp) {
		if (addDisp == 0) {
			return;
		}
		CurDispersion += addDisp;
				
		if (addDisp > 0) {
			var maxDisp = weaponInfo.Info.MaxDispersion;
			if (CurDispersion > maxDisp)
				CurDispersion = maxDisp;
		} else {
			var minDisp = weaponInfo.Info.MinDispersion;
			if (CurDispersion < minDisp)
				CurDispersion = minDisp;
		}
	}

	bool CreateBullet() {
		IProjectile temp;

		Vector3 position;
		Quaternion target;
		View.AimPoint.GetInfo(out position, out target);
		Vector3 dir;

		
		bool success = false;
		// Each projectile gets its own random direction inside the current cone, and the cone
		// widens by DispersionStep after each one. The returned success reflects only the last
		// attempt.
		for (int i = 0; i < weaponInfo.Info.ProjsPerShot; i++) {
			success = m_BulletFactory.TryGet(out temp);
			if (!success)
				continue;
			dir = target * MathUtils.RandomVectorInsideCone2(CurDispersion);

			AddCurDispersion(weaponInfo.DispersionStep);
			temp.Set(ref position, ref dir, ref pd);

		}
		return success;
	}

	void OnChangeSkin() {
		m_ViewControl.ChangeSkin(
			StaticDataObjects.Weapons.GetSkinMaterial(weaponInfo.SkinID));
	}

	public void Initialize(IOwner owner, GlobalWeapon wInfo) {
		m_Owner = owner;

		if (weaponInfo != null) {
			weaponInfo.ChangeSkin -= OnChangeSkin;
		}
		weaponInfo = wInfo;
		if (weaponInfo != null) {
			weaponInfo.ChangeSkin += OnChangeSkin;
		}

		
		OnChangeSkin();
		
		SetFactoryProjectile(
			ManagerProjectile.GetIPoolElement(
				(ProjectileType)wInfo.Info.TypeProjectile));

		YI_ttbs = new WaitForSeconds(wInfo.FireTime);
		YI_ttra = new WaitForSeconds(wInfo.ReloadTime);

		// The second argument is true when the owner is the player's object.
		pd.Init(wInfo.Info, Player.Info.GO == owner.GameObj);
		m_ViewControl.LinkToAnchor(owner.Anchor.GetAnchor(wInfo.Info.SlotType));
		pd.Owner = owner;
	}

	public void SetOwner(IOwner own) {
		m_Owner = own;

		if (own == null) {
			this.gameObject.SetActive(false);
		}

		pd.Owner = own;
	}

	IGetObject<IProjectile> m_BulletFactory;

	public void SetFactoryProjectile(IGetObject<IProjectile> bltFctr) {
		// A null factory is replaced by an EmptyFactoryProjectile, so CreateBullet always has a
		// factory to call.
		m_BulletFactory = bltFctr == null
			? (IGetObject<IProjectile>)new EmptyFactoryProjectile()
			: bltFctr;
	}
	
	IViewFireArm m_ViewControl;

	void Awake() {
		m_ViewControl = GetComponent<IViewFireArm>();
		// Falls back to an EmptyViewFireArm, so view calls need no null checks.
		if (m_ViewControl == null) {
			m_ViewControl = new EmptyViewFireArm();
		}

		m_ViewControl.Settings = new ViewGunSettings() {
			Audio = true,
			Fire = true,
			Bullet = true
		};
	}
	
	void OnDisable() {
		DisableActionsGun();

		SG = StateGun.Busy;
	}

	void OnEnable() {
		SG = StateGun.Ready;
	}


	TraceArgs m_trArgs = new TraceArgs();
	TraceArgs ITracedWeapon.GetTraceArgs() {
		Quaternion angle;
		View.AimPoint.GetInfo(out m_trArgs.pos, out angle);
		m_trArgs.dir = angle * TransUtil.V3Forward;
		m_trArgs.vel = pd.Speed;
		m_trArgs.need = SG == StateGun.Ready
			&& !weaponInfo.IsEmptyCage;
		return m_trArgs;
	}

}
