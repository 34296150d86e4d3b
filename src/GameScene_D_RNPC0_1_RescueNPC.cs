/*
 * Runs a mission in which the player protects an NPC while zombies spawn. Init takes the NPC from
 * npcSpawner and hooks its death and health. It counts zombies from the check spawners and may
 * send zombies from the redirect spawners toward the NPC. It then starts the music and the
 * mission. The NPC's death fails the mission through OnCompleteMission, and MissionComplete
 * removes the hooks and the UI. The public methods report the flags and zombieCount as conditions,
 * or set those flags and enable checkpoint spawners.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using PrilaVan;
using MissionUI;

public class GameScene_D_RNPC0_1_RescueNPC : IMission {

	[SerializeField]	private AudioClip	m_AudioClip;

	[SerializeField]	private GameObject m_UIPrefab;

	private RescueNPCUI			m_UI;

	/// <summary>
	/// Number of zombies from zombieMainSpawnersForNpcChck still alive. AddZombie raises it on each
	/// spawn, and RemoveZombie lowers it when that zombie dies.
	/// </summary>
	int zombieCount=0;
	bool firstZombieIsDead;
	/// <summary>
	/// Counts redirect-spawned zombies when random is false, and goes back to 0 each time one is
	/// sent to the NPC.
	/// </summary>
	int suchCounter=0;

	LifeControl npcLifeCon;
	ImprovedAICharacterControl npcAI;
	bool blackScreen;

	[Header("***********************************")]
	[SerializeField] Transform npcPoint;
	[SerializeField] Transform bunkerPoint;
	[SerializeField] IObjectForWaypoint npcSpawner;
	[SerializeField] ZombieSpawner.ZombieMainSpawner[] zombieMainSpawnersForNpcChck;
	[SerializeField] ZombieSpawner.ZombieMainSpawner[] SpawnersForRedirect;
	[SerializeField] ZombieSpawner.ZombieBoxSpawnerTrigger[] zombieMainSpawnersForChckPntTriggers;

	bool playerIsHere;
	bool npcHasCome;

	[Header("redirect zombies ******************")]
	[SerializeField]bool random=true;
	/// <summary>
	/// Percent chance, used when random is true, that a redirect-spawned zombie targets the NPC.
	/// Because the test uses &lt;=, a value of 0 still lets a roll of exactly 0 through.
	/// </summary>
	[SerializeField,Range(0,100)]float AgrToNpcChance=50;

	/// <summary>
	/// Used when random is false: every everySuch-th redirect-spawned zombie targets the NPC. With
	/// 2, the 2nd, 4th and 6th do.
	/// </summary>
	[SerializeField]int everySuch=2;

	void Start()
	{
		// The UI must exist before Init runs, because Init calls m_UI.SetHP.
		m_UI = DailyUIHelper.Set(m_UIPrefab).GetComponent<RescueNPCUI>();

		Init();
	}

	/// <summary>
	/// Reused for every waypoint check in Update, each time set to the player's position.
	/// </summary>
	private DestinationData dest = new DestinationData(new Vector3(0,0,0));

	void SetTargetForZombie(GameObject zombie)
	{
		McLifeMover mover=zombie.GetComponent<McLifeMover>();
		if(mover!=null && playerIsHere && npcLifeCon!=null && npcLifeCon.Lived)
		{	
			// The integer Random.Range excludes its max, so this picks the player one time in
			// three and the NPC otherwise.
			if(Random.Range(0,3)==0)
			{
				mover.SetNewTarget( Player.CurrentObjectPlayerControl,true);
			}
			else
			{
				mover.SetNewTarget(npcLifeCon.transform,true);
			}
		}
	}

	void AddZombie(GameObject zombieGO)
	{
		zombieCount++;
		LifeControl lifeControl=zombieGO.GetComponent<LifeControl>();
		if(lifeControl!=null)
		{
			// RemoveZombie removes this handler again once the zombie dies.
			lifeControl.BeforeDeath+=RemoveZombie;
		}
	}

	void RemoveZombie(object sender, DeathArgs e)
	{
		zombieCount--;
		((LifeControl)sender).BeforeDeath-=RemoveZombie;
		// Only the first death hides the tooltip shown in Init.
		if(!firstZombieIsDead)
		{
			firstZombieIsDead=true;

			ShowTooltip(false, null);
		}
	}

	void RedirectZombie(GameObject zombieGO)
	{

		McLifeMover mover=zombieGO.GetComponent<McLifeMover>();
		if(mover!=null && npcLifeCon!=null){
			if(random)
			{
				// Example: with AgrToNpcChance 50, a roll of 37.2 sends the zombie to the NPC, and
				// a roll of 63.0 leaves its target unchanged.
				if((Random.Range(0f,100))<=AgrToNpcChance)
				{
					mover.SetNewTarget(npcLifeCon.transform,true);
				}
			}
			else
			{
				suchCounter+=1;
				// With everySuch 2, the first spawn makes suchCounter 1 and changes nothing. The
				// second makes it 2, redirects that zombie and resets the counter to 0.
				if(suchCounter>=everySuch)
				{
					mover.SetNewTarget(npcLifeCon.transform,true);
					suchCounter=0;							
				}
			}
		}
	}


	void SomethinkDead(object sender, DeathArgs e)
	{
		SetEvent(-1, "Мирный погиб");
		// Reports failure to every OnCompleteMission handler, including MissionComplete.
		OnCompleteMission.Invoke(false); 
	}


	void MissionFailed()
	{
	}


	void Init()
	{
		// Hooked before anything else, so MissionComplete runs whichever way the mission ends.
		OnCompleteMission += MissionComplete;

		// npcSpawner must already hold its spawned NPC here; the same Get() result is read three
		// times.
		npcLifeCon=npcSpawner.Get().GetComponent<LifeControl>();
		npcAI=npcSpawner.Get().GetComponent<ImprovedAICharacterControl>();
		npcSpawner.Get().GetComponent<LifeControl>().BeforeDeath+=SomethinkDead;


		//Add spawn event to main spawners
		if(zombieMainSpawnersForNpcChck!=null)
		{
			for(int i=0;i<zombieMainSpawnersForNpcChck.Length;i++)
			{
				zombieMainSpawnersForNpcChck[i].THISISSPAAAAAAAAWN+=AddZombie;
			}
		}


		m_UI.SetHP (1f);
		npcLifeCon.ChangeHealth += ChangeHP;


		// Sets the NPC to face the player one frame later.
		StartCoroutine(NpcRotateCostyl());


		ShowTooltip(true, StaticData.RUL ? "Убей всех зомби!" : "Kill all zombies!");
		RedirectZombieSpawners();

		MusicController.Play (m_AudioClip, true, true);

		StartMission();
	}

	private void MissionComplete(bool success)
	{
		MusicController.Stop(true);
		npcLifeCon.ChangeHealth -= ChangeHP;
		m_UI.DestroyThis();
		npcSpawner.Get().GetComponent<LifeControl>().BeforeDeath-=SomethinkDead;
		ShowTooltip(false, null);
	}



	private void ChangeHP(FloatValue value)
	{
		m_UI.SetHP(value.Normalize());
	}

	private void Update()
	{
		// Once the mission has ended, waypoint checks stop.
		if(IsMissionEnd)
		{
			return;
		}

		//*******************************************
		if(m_CheckTimer != null)
		{
			// The current waypoint is tested against the player's position only on ticks where the
			// check timer fires.
			if(m_CheckTimer.ImprovedTick())
			{
				SimpleWaypoint activeTarget = GetCurrentTarget();
				if(activeTarget != null)
				{
					activeTarget.Check(dest.Set(Player.CurrentObjectPlayerControl.position));
				}
			}
		}
	}

	IEnumerator NpcRotateCostyl()
	{
		yield return null;
		npcAI.SetRotateTarget(Player.CurrentObjectPlayerControl.transform);
	}

	public void ShowBlackScreen()
	{
		OnBlackScreen();
	}
	public bool ScreenIsBlack()
	{
		return blackScreen;
	}

	private void OnBlackScreen()
	{
		blackScreen = true;
	}

	public void ActiveZombieWave(int SpawnerTriggerId)
	{

		// IDs at or above the array length are ignored.
		if(SpawnerTriggerId<zombieMainSpawnersForChckPntTriggers.Length)
		{
			zombieMainSpawnersForChckPntTriggers[SpawnerTriggerId].ManualEnableSpawning();
		}
	}

	public bool PlayerIsHereAndZombiesIsGone()
	{
		// True only after PstPlayerIsHere has run and while no counted zombie is alive.
		return playerIsHere && !(zombieCount>0);
	}

	public bool ZombiesIsGone()
	{
		return zombieCount<=0;
	}

	public void PstPlayerIsHere()
	{
		playerIsHere=true;
		ShowTooltip(true, StaticData.RUL ? "Защити полицейского!" : "Protect the policeman!");
	}

	public void StartLooking()
	{
		npcAI.SetRotateTarget(Player.CurrentObjectPlayerControl.transform);
	}
	public void StopLooking()
	{
		npcAI.SetRotateTarget(null);
	}

	public bool NPCHasCome()
	{
		return npcHasCome;
	}

	public void PstNPCHasCome()
	{
		npcHasCome=true;
	}
	
	public void RedirectZombieSpawners()
	{
		// Each call adds one more RedirectZombie handler to every redirect spawner; Init already
		// calls this once.
		for(int i=0;i<SpawnersForRedirect.Length;i++)
		{
			SpawnersForRedirect[i].THISISSPAAAAAAAAWN+=RedirectZombie;
		}
	}
}
