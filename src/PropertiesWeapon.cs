using System.Collections;
using UnityEngine;

/// <summary>
/// A firearm in a character's hand. A Ready gun fires one round from the cage per shot (each
/// round is Info.ProjsPerShot projectiles from the view's aim point, spread inside a cone that
/// widens by DispersionStep per projectile and narrows again while the gun rests), then waits
/// FireTime between shots; an empty cage only clicks. Reload takes ReloadTime and then fills the
/// cage from the stock.
/// </summary>
public class PropertiesWeapon : MonoBehaviour, IRangeWeapon, IWeapon3, IInitWeapon<GlobalWeapon>
{
	protected GlobalWeapon weaponInfo;

	protected ProjectileData pd = new ProjectileData();

	protected float CurDispersion;

	protected YieldInstruction YI_ttbs;
	protected YieldInstruction YI_ttra;

	protected IOwner m_Owner;

	protected IViewFireArm m_ViewControl;

	protected IGetObject<IProjectile> m_BulletFactory;

	public IViewFireArm View { get { return m_ViewControl; } }

	public IOwner Owner { get { return m_Owner; } }

	public IAmmo Ammo { get { return weaponInfo; } }

	public IRangeWeaponInfo Info { get { return weaponInfo; } }

	#region StateMachine

	protected enum StateGun {
		Busy = 0,
		Ready = 1,
		Reload = 2,
		BetweenShots = 3,
	}

	protected StateGun SG;

	protected Coroutine curAction;

	void DisableActionsGun() {
		m_ViewControl.FullStopView();

		if (curAction != null) {
			StopCoroutine(curAction);
			curAction = null;
		}

		CurDispersion = 0;
	}

	public void SetBusy() {
		DisableActionsGun();

		SG = StateGun.Busy;
	}

	/// <summary>
	/// The int is cast to the state enum unchecked; an equal state keeps running actions untouched.
	/// </summary>
	public void SetForceState(int NewState) {
		StateGun newState = (StateGun)NewState;
		if (SG == newState)
			return;
		DisableActionsGun();
		SG = newState;
	}

	public void SetDefaultState(bool completeCurrent) {
		SG = StateGun.Ready;
	}

	#endregion

	/// <summary>
	/// Refused unless Ready. Ammo is taken only when a projectile was spawned; an empty cage or a
	/// failed spawn plays the empty shot. Either way the gun waits FireTime.
	/// </summary>
	public virtual bool Fire() {
		if (SG != StateGun.Ready)
			return false;

		curAction = StartCoroutine(TimeToBetweenShot());
		if (!weaponInfo.IsEmptyCage && CreateBullet()) {
			weaponInfo.AddCageAmmo(-1);
			m_ViewControl.PlayShot();
			// Townsmen within earshot hear the shot (ShootsController.Shoots).
			if (ShootsController.Instance != null)
				ShootsController.Instance.CheckPedestriansAfterShooting(m_Owner.GameObj);
		} else {
			m_ViewControl.PlayEmptyShot();
		}
		return true;
	}

	protected IEnumerator TimeToBetweenShot() {
		SG = StateGun.BetweenShots;
		yield return YI_ttbs;
		SG = StateGun.Ready;
	}

	/// <summary>
	/// The cage is filled only when the timer completes; stopping it early leaves the cage as it
	/// was.
	/// </summary>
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

	/// <summary>
	/// Skips the timer, but is refused while Busy or when the cage is already full.
	/// </summary>
	public void InstantlyReload() {
		if (SG != StateGun.Busy && !weaponInfo.IsFullCage) {
			DisableActionsGun();
			SetAmmoInCage();
			SG = StateGun.Ready;
		}
	}

	public int CanReload {
		get { return SG != StateGun.Reload && !weaponInfo.IsFullCage ? 1 : 0; }
	}

	public int IsReload {
		get { return SG == StateGun.Reload ? 1 : 0; }
	}

	public int IsAttack {
		get { return SG == StateGun.BetweenShots ? 1 : 0; }
	}

	protected void SetAmmoInCage() {
		weaponInfo.ReloadCage();
	}

	/// <summary>
	/// Positive steps clamp to the maximum dispersion, negative ones to the minimum; a zero step
	/// changes nothing.
	/// </summary>
	protected void AddCurDispersion(float addDisp) {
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

	/// <summary>
	/// True when the last projectile of the shot was spawned.
	/// </summary>
	bool CreateBullet() {
		IProjectile temp;

		Vector3 position;
		Quaternion target;
		m_ViewControl.AimPoint.GetInfo(out position, out target);
		Vector3 dir;

		bool success = false;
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

		// The previous weapon's skin handler is removed so skin changes are never handled twice.
		if (weaponInfo != null) {
			weaponInfo.ChangeSkin -= OnChangeSkin;
		}
		weaponInfo = wInfo;
		weaponInfo.ChangeSkin += OnChangeSkin;

		OnChangeSkin();

		SetFactoryProjectile(
			ManagerProjectile.GetIPoolElement(
				(ProjectileType)wInfo.Info.TypeProjectile));

		YI_ttbs = new WaitForSeconds(wInfo.FireTime);
		YI_ttra = new WaitForSeconds(wInfo.ReloadTime);

		pd.Init(wInfo.Info, Player.Info != null && Player.Info.GO == owner.GameObj);
		m_ViewControl.LinkToAnchor(owner.Anchor.GetAnchor(wInfo.Info.SlotType));
		pd.Owner = owner;
	}

	/// <summary>
	/// A null factory is replaced by an empty one so firing never dereferences null.
	/// </summary>
	public void SetFactoryProjectile(IGetObject<IProjectile> bltFctr) {
		m_BulletFactory = bltFctr == null
			? (IGetObject<IProjectile>)new EmptyFactoryProjectile()
			: bltFctr;
	}

	/// <summary>
	/// A missing view component is replaced by an empty view on this transform.
	/// </summary>
	protected void Awake() {
		m_ViewControl = GetComponent<IViewFireArm>();
		if (m_ViewControl == null) {
			m_ViewControl = new EmptyViewFireArm(transform);
		}

		m_ViewControl.Settings = new ViewGunSettings() {
			Audio = true,
			Fire = true,
			Bullet = true
		};
	}

	/// <summary>
	/// While the gun is Ready the spread closes by one DispersionStep per FireTime, down to the
	/// minimum dispersion.
	/// </summary>
	void Update() {
		if (SG == StateGun.Ready && weaponInfo != null && weaponInfo.FireTime > 0) {
			AddCurDispersion(-weaponInfo.DispersionStep * TimeManager.TimeDeltaTime / weaponInfo.FireTime);
		}
	}

	void OnDisable() {
		DisableActionsGun();

		SG = StateGun.Busy;
	}

	protected virtual void OnEnable() {
		SG = StateGun.Ready;
	}
}
