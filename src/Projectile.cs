using System;
using UnityEngine;

/// <summary>
/// A shot in flight, kept in ManagerProjectile's pool while inactive. Set places it at the muzzle
/// and wakes it; each frame it casts along the stretch it is about to cover (CheckHit) and moves on
/// (Move). On a hit the struck body's range-hit receiver may absorb it (else the default hit effect
/// shows), the hit goes to ManagerHits, which passes this projectile's Effects (its damage) to the
/// body's effect receiver, and the projectile is released. It is also released when its life time
/// (the time to fly m_MaxDistance) runs out. Release is the hook for what happens at the end
/// (a grenade explodes); the projectile then goes back to the pool.
/// </summary>
public class Projectile : MonoBehaviour, IProjectile, IEffectDealer
{
	/// <summary>
	/// Raised for every projectile that starts (true) or ends (false).
	/// </summary>
	public static event Action<Projectile, bool> Active;

	public event Action<MonoBehaviour, bool> EventActive;

	[SerializeField]
	protected float m_MaxDistance = 300f;
	[SerializeField]
	protected LayerMask m_HitMask = Physics.DefaultRaycastLayers;
	/// <summary>
	/// Index of the effect in BulletHitPoolController shown where a hit is not absorbed.
	/// </summary>
	[SerializeField]
	protected int m_HitEffect = CauldProjectile.MachineGun;

	[NonSerialized]
	public GameObject GO;
	[NonSerialized]
	public Transform TF;

	/// <summary>
	/// Unit direction of flight.
	/// </summary>
	[NonSerialized]
	public Vector3 direction;

	protected ProjectileData m_Data;

	/// <summary>
	/// Seconds the projectile lives, set when it starts.
	/// </summary>
	protected float m_LifeTime;

	private float m_Timer;
	private RaycastHit m_Hit;
	private readonly DamageEffect m_Damage = new DamageEffect();
	private MyEffect[] m_Effects;

	public LayerMask HitMask
	{
		get { return m_HitMask; }
	}

	public ProjectileData Data
	{
		get { return m_Data; }
	}

	public float LifeTime
	{
		get { return m_LifeTime; }
	}

	public virtual MyEffect[] Effects
	{
		get { return m_Effects; }
	}

	void Awake()
	{
		GO = gameObject;
		TF = transform;
		m_Damage.Type = (int)TypeDefaultEffect.Damage;
		m_Effects = new MyEffect[] { m_Damage };
		Init();
	}

	protected virtual void Init()
	{
	}

	public virtual void Set(ref Vector3 pos, ref Vector3 dir, ref ProjectileData data)
	{
		gameObject.SetActive(true);
		TF.position = pos;
		direction = dir.normalized;
		if (direction != TransUtil.V3Zero)
			TF.rotation = Quaternion.LookRotation(direction);

		ProjDataInit(ref data);
		m_Timer = m_LifeTime;

		if (EventActive != null)
			EventActive(this, true);
		if (Active != null)
			Active(this, true);
	}

	protected virtual void ProjDataInit(ref ProjectileData data)
	{
		m_Data = data;
		m_LifeTime = data.Speed > 0 ? m_MaxDistance / data.Speed : 0;
		m_Damage.Damage = data.Damage;
		m_Damage.Set(GO, data.Owner);
	}

	void Update()
	{
		if (CheckHit())
		{
			Hit();
			return;
		}
		Move();

		m_Timer -= TimeManager.TimeDeltaTime;
		if (m_Timer <= 0)
			Deactivate();
	}

	/// <summary>
	/// Casts along the stretch of this frame's flight for the nearest solid collider that is not
	/// the owner's or this projectile's own.
	/// </summary>
	public virtual bool CheckHit()
	{
		float step = m_Data.Speed * TimeManager.TimeDeltaTime;
		if (step <= 0)
			return false;

		Transform owner = m_Data.Owner != null && m_Data.Owner.GameObj != null ? m_Data.Owner.GameObj.transform : null;
		RaycastHit[] hits = Physics.RaycastAll(TF.position, direction, step, m_HitMask, QueryTriggerInteraction.Ignore);
		bool found = false;
		for (int i = 0; i < hits.Length; i++)
		{
			Transform col = hits[i].collider.transform;
			if ((found && hits[i].distance >= m_Hit.distance) || IsUnder(col, owner) || IsUnder(col, TF))
				continue;
			m_Hit = hits[i];
			found = true;
		}
		return found;
	}

	public virtual void Move()
	{
		TF.position += direction * (m_Data.Speed * TimeManager.TimeDeltaTime);
	}

	/// <summary>
	/// Moves to the hit point and pushes the struck rigidbody along the flight by the impulse left
	/// after the receiver.
	/// </summary>
	public virtual void SetHit(float impulse, Vector3 pos)
	{
		TF.position = pos;
		Rigidbody rb = m_Hit.rigidbody;
		if (rb != null && impulse > 0)
			rb.AddForce(direction * impulse, ForceMode.Impulse);
	}

	/// <summary>
	/// What happens when the projectile ends, by a hit or by its life time.
	/// </summary>
	protected virtual void Release()
	{
	}

	void Hit()
	{
		float impulse = m_Data.Impulse;
		IReceiver receiver = m_Hit.transform.GetComponent<IReceiver>();
		IRangeHitReceiver rangeReceiver = receiver == null ? null : receiver.RangeHitReceiver;
		if (rangeReceiver == null || !rangeReceiver.SetRangeHitAbsorbLogicImpulse(ref m_Hit, ref direction, ref impulse))
		{
			BulletHitPoolController hitEffects = MonoSingleton<BulletHitPoolController>.I;
			if (hitEffects != null)
				hitEffects.CreateProjectileHitEffect(m_HitEffect, ref m_Hit, ref direction);
		}

		Vector3 point = m_Hit.point;
		m_Damage.Set(ref point, ref direction);
		ManagerHits.CreateHit(ProjectileUtility.GetProjectileHitInfo(this, ref m_Hit));
		SetHit(impulse, point);
		Deactivate();
	}

	void Deactivate()
	{
		Release();

		if (EventActive != null)
			EventActive(this, false);
		if (Active != null)
			Active(this, false);

		GO.SetActive(false);
	}

	static bool IsUnder(Transform tf, Transform root)
	{
		if (root == null)
			return false;
		for (; tf != null; tf = tf.parent)
		{
			if (tf == root)
				return true;
		}
		return false;
	}
}
