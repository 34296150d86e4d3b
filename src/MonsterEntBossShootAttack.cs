/*
 * Ranged attack for the boss, reached through IShootAttack: it picks up a clod in the hands and
 * throws it. The full sequence fires the animator trigger, waits pickUpDelay, places the clod with
 * ClodPickUp, waits throwDelay, then launches it at the target's position raised one unit.
 * PrepareAttack and ActionAttack split this into a separate pickup and throw, and isAttacked
 * covers the whole span either way. CanAttack refuses while a sibling punch or special attack
 * runs.
 */
using System.Collections;
using UnityEngine;

public class MonsterEntBossShootAttack : MonoBehaviour, IShootAttack
{
   IPunchAttack punchColleague;

   ISpecialAttack specialColleague;

   [SerializeField]
   MonsterEntBossFXSoundController FXSoundController;

   [SerializeField]
   MonsterEntBossClodController clodController;

   [SerializeField]
   Transform[] handsForClod;

   [SerializeField]
   ParticleSystem pickUpEffect;

   [SerializeField]
   float pickUpDelaySec=0.9333333f;
   YieldInstruction pickUpDelay;

   [SerializeField]
   float throwDelaySec=3.15f;
   YieldInstruction throwDelay;

   bool isAttacked=false;

   [SerializeField]
   float minShootRadius = 10f;

   [SerializeField]
   float maxShootRadius = 50f;

   [SerializeField]
   float throwSpeed = 10f;

   [SerializeField]
   string throwAttackKey="Clod";

   McLifeInfo mc_inf;

   Transform currentTarget;

   bool IShootAttack.Attack(Transform target, int attackIndex)
   {
		// No new throw starts while the clod is still in flight; the same clod object is used each
		// time.
		if(mc_inf && clodController && !clodController.Launched && handsForClod.Length>0 && !isAttacked && !mc_inf.anim.IsInTransition(0))   
		{
         // Stored for the parameterless ClodThrow, which runs after both delays.
         currentTarget=target;

			StartCoroutine(GoPickUpThrowCoroutine());

         return true;
		}

		return false;
   }
   
	/// <summary>
	/// Sets isAttacked and picks up without firing the animator trigger. The flag stays set until
	/// ActionAttack's coroutine finishes.
	/// </summary>
	void IShootAttack.PrepareAttack(int attackIndex)
	{
		if(mc_inf && clodController && handsForClod.Length>0 && !mc_inf.anim.IsInTransition(0))
		{
		 StartCoroutine(GoPickUpCoroutine());
		}
	}

   void IShootAttack.ActionAttack(Transform target, int attackIndex)
   {
		if(mc_inf && clodController && handsForClod.Length>0 && !mc_inf.anim.IsInTransition(0))   
		{
         currentTarget=target;

			StartCoroutine(GoThrowCoroutine());
		}
   }
   
   bool IShootAttack.CanAttack(Transform target, int attackIndex)
   {
		float curDist =(target.position - transform.position).magnitude;
      
   		// The target must lie in a ring: farther than minShootRadius and no farther than
   		// maxShootRadius, 10 to 50 by default.
   		if (!isAttacked && !clodController.Launched && curDist <= maxShootRadius && curDist > minShootRadius)
   		{
      			bool res=true;

      			if (punchColleague != null && punchColleague.IsAttacked)
						{
        				res = false;
					}

      			if (specialColleague != null && specialColleague.IsAttacked)
						{
        				res = false;
					}

      			return res;
        }

      return false;
   }

   int IShootAttack.AttacksCount
   {
   	get
   	{
      return 1;
   	}
	}

   bool IShootAttack.IsAttacked
   {
   	get
   	{
      return isAttacked;
   	}
	}

	float IShootAttack.AttackTime
	{
		get
		{
		 // With the defaults: 0.9333333 + 3.15 + 0.5 ≈ 4.58 seconds.
		 return pickUpDelaySec+throwDelaySec+0.5f;
		}
	}

   [ContextMenu("Инициализировать!")]
   public void ForceInit()
   {
	punchColleague=GetComponent<IPunchAttack>();

	specialColleague=GetComponent<ISpecialAttack>();

	if(mc_inf==false)
	{
	 mc_inf=GetComponent<McLifeInfo>();
	}

	pickUpDelay = new WaitForSeconds(pickUpDelaySec);

	// Both waits are cached here, so changing a delay needs another ForceInit.
	throwDelay = new WaitForSeconds(throwDelaySec);
   }

   void Start()
   {
	ForceInit();
   }

   [ContextMenu("Бросить камень в игрока!")]
   public void GoPickUpThrow()
   {
		if(mc_inf && clodController && !clodController.Launched && handsForClod.Length>0)
		{
		 StartCoroutine(GoPickUpThrowCoroutine());
		}
   }

   public void ClodPickUp()
	{
		clodController.Take(handsForClod);

		if(pickUpEffect)
		{
			pickUpEffect.Play();
		}

		if(FXSoundController)
		FXSoundController.PickUp();
	}

	void ClodThrow()
	{
   	clodController.Launch(currentTarget.position + new Vector3(0,1,0),throwSpeed);

		if(FXSoundController)
		FXSoundController.Throw();
	}

   public void ClodThrow(Transform newTarget)
	{
   	clodController.Launch(newTarget.position + new Vector3(0,1,0),throwSpeed);

		if(FXSoundController)
		FXSoundController.Throw();
	}

   IEnumerator GoPickUpThrowCoroutine()
	{
		isAttacked=true;

		mc_inf.anim.SetTrigger(throwAttackKey);
		yield return pickUpDelay;

		ClodPickUp();

		yield return throwDelay;

		ClodThrow();

		isAttacked = false;
	}

	IEnumerator GoPickUpCoroutine()
	{
		isAttacked=true;

		yield return pickUpDelay;

		ClodPickUp();
	}

	IEnumerator GoThrowCoroutine()
	{
		yield return throwDelay;

		ClodThrow();

		isAttacked = false;
	}
}
