/*
 * A fist weapon behind the ranged weapon interfaces: firing only sets the character's animator
 * action parameter, while a state enum answers the readiness queries. Initialize binds the owner
 * and weapon data, subscribes to skin changes, picks a projectile factory, caches the wait times
 * and attaches the view to the owner's anchor. Awake must run before Initialize because Initialize
 * uses ViewControl. Disabling marks the weapon Busy, and enabling marks it Ready.
 */
using System.Collections;
using UnityEngine;

public class PropertiesWeaponFists : MonoBehaviour, IRangeWeapon, IWeapon3, IInitWeapon<GlobalWeapon>
{
	private ProjectileData pd = new ProjectileData();

	private GlobalWeapon weaponInfo = null;

	private float CurDispersion;

	private CharacterInfo character;

	public WeaponsKinds Type;

	public IViewFireArm View
	{
		get
		{
			return ViewControl;
		}
	}

	public IAmmo Ammo
	{
		get
		{
			return weaponInfo;
		}
	}

	public IRangeWeaponInfo Info
	{
		get
		{
			return weaponInfo;
		}
	}

	public IOwner Owner;

	public IViewFireArm ViewControl;

	public IGetObject<IProjectile> BulletFactory;

	private StateGun SG;

	public bool Attack()
	{
		return false;
	}

	public void SetBusy()
	{
		DisableActionsGun();
		SG = StateGun.Busy;
	}

	public void SetForceState(int NewState)
	{
		// The int follows the enum order: 0 Busy, 1 Ready, 2 Reload, 3 BetweenShots. Setting the
		// current state again leaves the view untouched.
		StateGun stateGun = (StateGun)NewState;
		if (SG == stateGun)
		{
			return;
		}
		DisableActionsGun();
		SG = stateGun;
	}

    public void SetDefaultState(bool completeCurrent)
    {
        // Unlike SetBusy and SetForceState, this does not stop the view or reset dispersion,
        // whatever completeCurrent is.
        SG = StateGun.Ready;
    }

	public virtual bool Fire()
	{
		// The action parameter is set to 3 here and back to 0 in StopFire; the return value is
		// always true.
		character.Anim.SetInteger(CharAnimHashes.i_Action, 3);
		return true;
	}

	public virtual void StopFire()
	{
		character.Anim.SetInteger(CharAnimHashes.i_Action, 0);
	}

	private YieldInstruction YI_ttbs;

	private YieldInstruction YI_ttra;

	private IEnumerator TimeToBetweenShot()
	{
		SG = StateGun.BetweenShots;
		yield return YI_ttbs;
		SG = StateGun.Ready;
	}

	private IEnumerator TimeToReload()
	{
		SG = StateGun.Reload;
		yield return YI_ttra;
		SG = StateGun.Ready;
		SetAmmoInCage();
	}

	public virtual bool Reload()
	{
		return true;
	}

    public void InstantlyReload()
    {

    }

	public int CanReload
	{
		get
		{
			// Reload is allowed (1) only when a reload is not already running and the cage is not
			// full.
			return (SG != StateGun.Reload && !weaponInfo.IsFullCage) ? 1 : 0;
		}
	}

	public int IsReady
	{
		get
		{
			return (SG != StateGun.Ready) ? 0 : 1;
		}
	}

	public int IsReload
	{
		get
		{
			return (SG != StateGun.Reload) ? 0 : 1;
		}
	}

	public int IsAttack
	{
		get
		{
			return (SG != StateGun.BetweenShots) ? 0 : 1;
		}
	}

	private void SetAmmoInCage()
	{
		weaponInfo.ReloadCage();
	}

	private void AddCurDispersion(float addDisp)
	{
		// A zero step changes nothing. A positive step clamps to MaxDispersion and a negative step
		// to MinDispersion, so 0.9 + 0.2 with a max of 1 gives 1.
		if (addDisp == 0f)
		{
			return;
		}
		CurDispersion += addDisp;
		if (addDisp > 0f)
		{
			float maxDispersion = weaponInfo.Info.MaxDispersion;
			if (CurDispersion > maxDispersion)
			{
				CurDispersion = maxDispersion;
			}
		}
		else
		{
			float minDispersion = weaponInfo.Info.MinDispersion;
			if (CurDispersion < minDispersion)
			{
				CurDispersion = minDispersion;
			}
		}
	}

	private bool CreateBullet()
	{
		IProjectile projectile;
		ViewControl.AimPoint.GetInfo(out var pos, out var rot);
		Vector3 direction;
		bool result = false;
		// Fires one projectile per ProjsPerShot, each spread a little wider than the last; the
		// return value reflects only the final TryGet.
		for (int i = 0; i < weaponInfo.Info.ProjsPerShot; i++)
		{
			result = BulletFactory.TryGet(out projectile);
			if (result)
			{
				direction = rot * MathUtils.RandomVectorInsideCone2(CurDispersion);
				AddCurDispersion(weaponInfo.DispersionStep);
				projectile.Set(ref pos, ref direction, ref pd);
			}
		}
		return result;
	}

	private void OnChangeSkin()
	{
		ViewControl.ChangeSkin(StaticDataObjects.Weapons.GetSkinMaterial(weaponInfo.SkinID));
	}

	public void Initialize(IOwner owner, GlobalWeapon wInfo)
	{
		character = owner as CharacterInfo;
		Owner = owner;
		if (weaponInfo != null)
		{
			// Unsubscribing from the previous data first keeps a single OnChangeSkin handler on
			// whichever data is bound.
			weaponInfo.ChangeSkin -= OnChangeSkin;
		}
		weaponInfo = wInfo;
		if (weaponInfo != null)
		{
			weaponInfo.ChangeSkin += OnChangeSkin;
		}
		SetFactoryProjectile(ManagerProjectile.GetIPoolElement((ProjectileType)wInfo.Info.TypeProjectile));
		YI_ttbs = new WaitForSeconds(wInfo.FireTime);
		YI_ttra = new WaitForSeconds(wInfo.ReloadTime);
		// The second argument is true only when the owner's object is the player's.
		pd.Init(wInfo.Info, Player.Info.GO == owner.GameObj);
		ViewControl.LinkToAnchor(owner.Anchor.GetAnchor(wInfo.Info.SlotType));
		pd.Owner = owner;
	}

	public void SetOwner(IOwner own)
	{
		Owner = own;
		if (own == null)
		{
			gameObject.SetActive(value: false);
		}
		pd.Owner = own;
	}

	public void SetFactoryProjectile(IGetObject<IProjectile> bltFctr)
	{
		// A null factory is replaced by EmptyFactoryProjectile, so BulletFactory is never null.
		BulletFactory = ((bltFctr != null) ? bltFctr : new EmptyFactoryProjectile());
	}

	public void Active(bool status)
	{
	}

	private void Awake()
	{
		ViewControl = GetComponent<IViewFireArm>();
		if (ViewControl == null)
		{
			// Without an IViewFireArm component a placeholder view on this transform is used, so
			// later ViewControl calls have a target.
			ViewControl = new EmptyViewFireArm(base.transform);
		}
		ViewControl.Settings = new ViewGunSettings
		{
			Audio = true,
			Fire = true,
			Bullet = true
		};
	}

	private void DisableActionsGun()
	{
		ViewControl.FullStopView();
		CurDispersion = 0f;
	}

	private void OnDisable()
	{
		DisableActionsGun();
		SG = StateGun.Busy;
	}

	private void OnEnable()
	{
		SG = StateGun.Ready;
	}

	private enum StateGun
	{
		Busy,
		Ready,
		Reload,
		BetweenShots
	}
}
