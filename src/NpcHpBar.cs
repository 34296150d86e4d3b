/*
 * Shows one NPC's health as a fill bar. Watch swaps the hooked LifeControl, shows its current
 * value and activates the bar. When health reaches zero, the bar unhooks and hides after three
 * seconds. StopWatch unhooks and hides it at once.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class NpcHpBar : MonoBehaviour {

	LifeControl curNpcLifeCon;
	[SerializeField] Image m_HPImage;
	[SerializeField] Image m_NPCicon;

    /// <summary>
    /// Cached, so each Disabling run reuses the same 3-second wait.
    /// </summary>
    readonly YieldInstruction wait = new WaitForSeconds(3f);


	void Awake()
	{
		// Stays hidden until Watch is called.
		gameObject.SetActive(false);
	}

	void ChangeNpcHealth(FloatValue value)
	{
		m_HPImage.fillAmount = value.Normalize ();
		if(value.Value <= 0f)
		{
			curNpcLifeCon.ChangeHealth-=ChangeNpcHealth;
			curNpcLifeCon = null;
			StartCoroutine(Disabling());
		}
	}


	IEnumerator Disabling()
	{
		yield return wait;
		gameObject.SetActive(false);
	}


	public void Watch(LifeControl npcLifeCon)
	{
		if(npcLifeCon)
		{
			if(curNpcLifeCon)
			{
				curNpcLifeCon.ChangeHealth-=ChangeNpcHealth;
			}
			// Cancels any pending hide, so the bar of a newly watched NPC stays visible.
			StopAllCoroutines();
			curNpcLifeCon = npcLifeCon;
		    curNpcLifeCon.ChangeHealth += ChangeNpcHealth;
		    ChangeNpcHealth(curNpcLifeCon.HealthPoints);
			gameObject.SetActive (true);
		}
	}
	public void StopWatch()
	{
		if(curNpcLifeCon)
		{
			curNpcLifeCon.ChangeHealth-=ChangeNpcHealth;
		}
		curNpcLifeCon = null;
		gameObject.SetActive (false);
	}

	public void SetIcon(Sprite sprite)
	{
		if(sprite != null)
		{
			m_NPCicon.sprite = sprite;
		}
	}
}
