/*
 * Passes effects from a hit's source to its target. ManagerEffects listens to
 * ManagerHits.CreateHit while enabled and hands the dealer's effects to the receiver, with the
 * part hit. MyEffect is the base effect record with chainable setters.
 */
using System;
using UnityEngine;

public class ManagerEffects : MonoBehaviour {

	public static ManagerEffects I;

	void Awake() {
		I = this;		
	}

	void OnEnable() {
		ManagerHits.CreateHit += OnCreateHit;
	}

	void OnDisable() {
		ManagerHits.CreateHit -= OnCreateHit;
	}

	/// <summary>
	/// Any missing piece ends the hit without effect: no subject or target, no IReceiver, no effect
	/// receiver or one that cannot take effects, or no IEffectDealer on the subject.
	/// </summary>
	void OnCreateHit(HitInfo projHit) {
		if (projHit.Subject == null || projHit.Target == null)
			return;
		var receiver = projHit.Target.GetComponent<IReceiver>();
		if (receiver == null)
			return;
		var effectRec = receiver.EffectReceiver;
		if (effectRec == null || !effectRec.CanTakeEffects)
			return;
		var effectDealer = projHit.Subject.GetComponent<IEffectDealer>();
		if (effectDealer == null)
			return;
		effectRec.SetEffects(effectDealer.Effects, projHit.PartTarget);
	}
	
	public void CreateEffects(IEffectDealer dealer, ref Vector3 pos, ref Vector3 dir, GameObject target) {

	}

	public void CreateEffects(
		MyEffect[] effects,
		ref Vector3 pos,
		ref Vector3 dir,
		GameObject target) {

	}

}

public abstract class MyEffect : IEffectType {

	public static readonly int CountTypeEffects =
		Enum.GetValues(typeof(TypeDefaultEffect)).Length;

	public int Type;

	public Vector3 Position;
	public Vector3 Direction;


	public GameObject Subject;
	public IOwner Owner;
	

	public MyEffect Set(GameObject subject, IOwner owner) {
		Subject = subject;
		Owner = owner;
		return this;
	}

	public int EffectType {
		get { return Type; }
	}

	public MyEffect Set(ref Vector3 pos, ref Vector3 dir) {
		Position = pos;
		Direction = dir;
		return this;
	}

}

public class RangeHitVisualEffect : MyEffect {	
	
}
