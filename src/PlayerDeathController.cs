/*
 * Reacts to player death, damage and respawn. On death it runs the current DeathParameters' Active
 * and stops the damage flash. Each damage report flashes a panel for 0.2 seconds. Respawn hides
 * the panel and raises PlayerRespawn. DeathParameters bundles an OnDeath action, a delay and a
 * next action, which Set assigns together.
 */
using UnityEngine;
using System;
using System.Collections;

public abstract class DeathParameters {

	public Action OnDeath;

	public abstract void Active();

	public abstract void Stop();

	public float TimerNextAction;

	public Action NextAction;

	public void Set(Action onDeath, float timer, Action nextAction) {
		OnDeath = onDeath;
		NextAction = nextAction;
		TimerNextAction = timer;
	}

}

public class PlayerDeathController : MonoSingleton<PlayerDeathController> {

	private DeathParameters m_DefaultParameters;

	private DeathParameters m_CurrentParameters;

	private YieldInstruction m_WaitVisualDmgPanel = new WaitForSeconds(0.2f);

	[SerializeField]
	private GameObject m_VisualDamagePanel;
	
	private Coroutine m_DmgTakeCoroutine;

	public static event EventHandler<EventArgs> PlayerRespawn = (a, b) => { };

	private void OnPlayerDeath(){
		if (m_CurrentParameters != null)
			m_CurrentParameters.Active();

		StopTakeDamage();
	}

	public void SetDefaultParameters(DeathParameters prms) {
		// Current follows the new default only if it was still the default, so custom parameters
		// set through SetParameters are kept.
		bool setCurrent = (m_CurrentParameters == m_DefaultParameters);
		m_DefaultParameters = prms;
		if (setCurrent)
			m_CurrentParameters = m_DefaultParameters;
	}
	public void SetParameters(DeathParameters prms, bool forceNull = false) {
		// Null restores the default unless forceNull is set; in that case no parameters remain and
		// OnPlayerDeath only stops the flash.
		m_CurrentParameters = (prms == null) ? (forceNull ? (null) : (m_DefaultParameters)) : (prms);
	}

	public static void SetParametersStatic(DeathParameters prms, bool forceNull = false) {
		if (Can) I.SetParameters(prms, forceNull);
	}

	public static void SetDefaultParametersStatic(DeathParameters prms) {
		if (Can) I.SetDefaultParameters(prms);
	}

	private void OnTakeDamage(int k) {
		// A flash that is already running is not restarted, so several hits inside 0.2 seconds
		// give a single flash.
		if (m_DmgTakeCoroutine == null)
			m_DmgTakeCoroutine = StartCoroutine(FlashVisualDamagePanel());
	}

	private void StopTakeDamage(){
		if(m_DmgTakeCoroutine != null){
			StopCoroutine(m_DmgTakeCoroutine);
			m_DmgTakeCoroutine = null;
		}
	}

	private void ActiveVisualDmgPanel(bool state){
		if(m_VisualDamagePanel)
		m_VisualDamagePanel.SetActive(state);
	}

	IEnumerator FlashVisualDamagePanel() {
		ActiveVisualDmgPanel(true);
		yield return m_WaitVisualDmgPanel;
		ActiveVisualDmgPanel(false);
		m_DmgTakeCoroutine = null;
	}

	private void OnRespawnPlayer(){
		ActiveVisualDmgPanel(false);
		PlayerRespawn(this, null);
	}

	protected override void Destroy () {
		PlayerRespawn = (a, b) => { };
	}

	void Start () {
		GlobalEventInGame.PlayerIsDeath += OnPlayerDeath;
		GlobalEventInGame.PlayerRespawn += OnRespawnPlayer;
		PlayerController.I.ControlHealth.OnTakeDamage += OnTakeDamage;
	}

}
