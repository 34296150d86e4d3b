/*
 * A projectile moved by its own Rigidbody instead of Move or CheckHit, which both do nothing. It
 * stores its damage and owner at Set, and when the base class releases it, it asks McEffectCtrl
 * for a grenade explosion with that damage.
 */
using UnityEngine;

public class Grenade : Projectile {
	Rigidbody m_thisRB;

	[SerializeField] float m_lifeTime = 4;

	IncomeDamageInfo damageInfo = new IncomeDamageInfo();

	public override MyEffect[] Effects {
		get {
			return new MyEffect[] { };
		}
	}

	public override bool CheckHit() {
		return false;
	}

	public override void Move() {
	}

	public override void SetHit(float impulse, Vector3 pos) {
	}

	protected override void ProjDataInit(ref ProjectileData data) {
		base.ProjDataInit(ref data);
		// Copies the inspector lifetime into the base lifetime field.
		m_LifeTime = m_lifeTime;
	}

	public override void Set(ref Vector3 pos, ref Vector3 dir, ref ProjectileData data) {
		base.Set(ref pos, ref dir, ref data);
		damageInfo.InDmg = damageInfo.ReceivedDmg = data.Damage;
		damageInfo.Source = data.Owner.GameObj;
		damageInfo.Owner = data.Owner;
		m_thisRB.velocity = dir.normalized * data.Speed;
		// A random spin of up to 180 on each axis makes every throw tumble differently.
		m_thisRB.angularVelocity = new Vector3(Random.Range(-180f, 180f), Random.Range(-180f, 180f), Random.Range(-180f, 180f));
	}

	protected override void Init() {
		m_thisRB = GetComponent<Rigidbody>();
	}

	protected override void Release() {
		MonoSingleton<McEffectCtrl>.I.InitExlosion(TF.position, McEffectCtrl.ExplosionType.Grenade, damageInfo);
	}
}
