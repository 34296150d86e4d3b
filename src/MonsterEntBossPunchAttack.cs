/*
 * Melee attack for the boss, reached through IPunchAttack. An attack runs a coroutine that marks
 * itself active, fires the animator trigger, waits attackDelaySec, then re-enables the punch
 * object and plays a punch sound. CanAttack refuses while a sibling shoot or special attack is
 * active. ForceInit runs from Start and caches those siblings and the wait before any attack.
 */
using System.Collections;
using UnityEngine;

public class MonsterEntBossPunchAttack : MonoBehaviour, IPunchAttack 
{
   [SerializeField]
   MonsterEntBossFXSoundController FXSoundController;

   [SerializeField]
   float attackDelaySec=1f;
   YieldInstruction attackDelay;

   bool isAttacked=false;

   [SerializeField]
   float maxPunchRadius = 5f;

   [SerializeField]
   string punchAttackKey="Attack";

   [SerializeField]
   GameObject punchAttack;

   McLifeInfo mc_inf;

   IShootAttack shootColleague;

   ISpecialAttack specialColleague;

   bool IPunchAttack.Attack(Transform target, int attackIndex)
   {
		// Unlike the public Attack, this also refuses while animator layer 0 is in a transition.
		if(mc_inf && punchAttack && !isAttacked && !mc_inf.anim.IsInTransition(0))   
		{
			StartCoroutine(AttackCoroutine());

         return true;
		}

		return false;
   }

   bool IPunchAttack.CanAttack(Transform target, int attackIndex)
   {
		float curDist =(target.position - transform.position).magnitude;
      
   		// The target must be within maxPunchRadius and no punch may already be running.
   		if (!isAttacked && curDist <= maxPunchRadius)
   		{
      			bool res=true;

      			if (shootColleague != null && shootColleague.IsAttacked)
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

   int IPunchAttack.AttacksCount
   {
   	get
   	{
      return 1;
   	}
	}

   bool IPunchAttack.IsAttacked
   {
   	get
   	{
      return isAttacked;
   	}
	}

	float IPunchAttack.AttackTime
	{
		get
		{
		 // Wind-up delay plus half a second: 1.5 s with the default 1 s.
		 return attackDelaySec+0.5f;
		}
	}

   [ContextMenu("Инициализировать!")]
   public void ForceInit()
   {
	shootColleague=GetComponent<IShootAttack>();

	specialColleague=GetComponent<ISpecialAttack>();

	if(mc_inf==false)
	{
	 mc_inf=GetComponent<McLifeInfo>();
	}

	// Cached once; changing attackDelaySec later needs another ForceInit.
	attackDelay = new WaitForSeconds(attackDelaySec);
   }

   void Start()
   {
	ForceInit();
   }

   [ContextMenu("Ударить!")]
   public void Attack()
   {
		if(mc_inf && punchAttack && !isAttacked)
		{
			StartCoroutine(AttackCoroutine());
		}
   }

   IEnumerator AttackCoroutine()
	{		 
		isAttacked=true;

  		mc_inf.anim.SetTrigger(punchAttackKey);

		yield return attackDelay;

		Smash();

		isAttacked = false;
	}

	void Smash()
	{
		// Turning it off first makes each punch a real activation, even if the object is still
		// active from the previous punch.
		punchAttack.SetActive(false);
		punchAttack.SetActive(true);

		if(FXSoundController)
		FXSoundController.Punch();
	}
}
