/*
 * Runs a rescue mission in which a civilian taken from npcSpawner must survive while zombies
 * spawn. Awake builds the health UI and Start runs Init. Init hooks the civilian's death and
 * health events, counts spawns from one spawner set, and retargets spawns from another set toward
 * the civilian. It then starts the music and the mission. The civilian's death records a failure
 * and completes the mission with false. MissionComplete then removes the health and death hooks,
 * destroys the UI, stops the music and hides the tooltip. The public methods let other objects set
 * or read flags such as playerIsHere and npcHasCome, and the zombie count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MissionUI;
using ZombieSpawner;
using PrilaVan;

public class GameScene_D_RNPC1_1_RescueNPC : IMission
{
    [SerializeField]
    private AudioClip m_AudioClip;

    [SerializeField]
    private GameObject m_UIPrefab;

    private RescueNPCUI m_UI;

    /// <summary>
    /// Live zombies from zombieMainSpawnersForNpcChck: AddZombie adds one per spawn and
    /// RemoveZombie takes one away per death.
    /// </summary>
    private int zombieCount;
    private bool firstZombieIsDead;
    /// <summary>
    /// Spawns seen since the last forced redirect, used only when random is off.
    /// </summary>
    private int suchCounter;
    private LifeControl npcLifeCon;
    private ImprovedAICharacterControl npcAI;
    private bool blackScreen;

    [Header("***********************************")]
    [SerializeField]
    private Transform npcPoint; 


    [SerializeField]
    private Transform bunkerPoint;


    [SerializeField]
    private IObjectForWaypoint npcSpawner;


    [SerializeField]
    private ZombieMainSpawner[] zombieMainSpawnersForNpcChck;

    [SerializeField]
    private ZombieMainSpawner[] SpawnersForRedirect;

    
    [SerializeField]
    private ZombieBoxSpawnerTrigger[] zombieMainSpawnersForChckPntTriggers;

    bool playerIsHere;

    bool npcHasCome;

    [Header("redirect zombies ******************")]
    [SerializeField]
    private bool random = true;
    /// <summary>
    /// When random is off, every everySuch-th spawn from SpawnersForRedirect goes after the
    /// civilian.
    /// </summary>
    [SerializeField]
    private int everySuch = 2;

    /// <summary>
    /// Percent chance, used when random is on, that a redirected spawn targets the civilian.
    /// </summary>
    [SerializeField, Range(0, 100)]
    private float AgrToNpcChance = 50;


    DestinationData dest = new DestinationData(new Vector3(0, 0, 0));
    /// <summary>
    /// Creating the UI in Awake makes m_UI ready before Init runs from Start.
    /// </summary>
    private void Awake()
    {
        m_UI = DailyUIHelper.Set(m_UIPrefab).GetComponent<RescueNPCUI>();
    }

    void Start()
    {
        Init();
    }
 
    void SetTargetForZombie(GameObject zombie)
    {

        McLifeMover mcMover = zombie.GetComponent<McLifeMover>();

        // Retargets only after the player has arrived and while the civilian is alive.
        if (mcMover && playerIsHere && npcLifeCon && npcLifeCon.Lived)
        {
            // Random.Range(0, 3) on ints returns 0, 1 or 2, so one spawn in three chases the
            // player and two go for the civilian.
            if (UnityEngine.Random.Range(0, 3) == 0)
            {
                mcMover.SetNewTarget(Player.CurrentObjectPlayerControl, true);
            }
            else
            {
                mcMover.SetNewTarget(npcLifeCon.transform, true);
            }


        }
    }

    void AddZombie(GameObject zombieGO)
    {
        zombieCount++;

        LifeControl zobyLifeControl = zombieGO.GetComponent<LifeControl>();

        // Each zombie with a LifeControl is hooked so that its death lowers the count again.
        if (zobyLifeControl != null)
        {
            zobyLifeControl.BeforeDeath += RemoveZombie;
        }
    }

    /// <summary>
    /// Runs just before a counted zombie dies. It lowers the count and unsubscribes, so the same
    /// subscription cannot count that zombie down again.
    /// </summary>
    void RemoveZombie(object sender, DeathArgs e)
    {
        zombieCount--;
        ((LifeControl)sender).BeforeDeath -= RemoveZombie;

        // The first kill hides the opening "Kill all zombies" tooltip.
        if (!firstZombieIsDead)
        {
            firstZombieIsDead = true;

            ShowTooltip(false, null);
        }
    }

    void RedirectZombie(GameObject zombieGO)
    {
        McLifeMover mcMover = zombieGO.GetComponent<McLifeMover>();


        if (mcMover != null && npcLifeCon)
        {
            // Random mode rolls a float from 0 to 100 and redirects when the roll is at or below
            // AgrToNpcChance, so a chance of 50 sends about half the spawns.
            if (random)
            {
                if (UnityEngine.Random.Range(0f, 100f) <= AgrToNpcChance)
                {
                    mcMover.SetNewTarget(npcLifeCon.transform, true);
                }
            }
            else
            {
                // Example with everySuch 2: the first spawn raises suchCounter to 1 and passes.
                // The second spawn reaches 2, is sent at the civilian, and resets the counter to
                // 0. With everySuch at 1 or below, every spawn is redirected.
                if (++suchCounter >= everySuch)
                {
                    mcMover.SetNewTarget(npcLifeCon.transform, true);
                    suchCounter = 0;
                }
            }
        }
    }

    /// <summary>
    /// Fires as the civilian is about to die. It logs event -1 with a message and completes the
    /// mission with false, which runs MissionComplete through the subscription made in Init.
    /// </summary>
    void SomethinkDead(object sender, DeathArgs e)
    {
        SetEvent(-1, "Мирный погиб");
        OnCompleteMission(false);
    }

    void MissionFailed()
    {


    }

    void Init()
    {
        // Subscribed first so that any completion, including an early civilian death, runs the
        // cleanup.
        OnCompleteMission += MissionComplete;

        // npcSpawner.Get() must already return the civilian at this point; both components are
        // read from that object.
        npcLifeCon = npcSpawner.Get().GetComponent<LifeControl>();
        npcAI = npcSpawner.Get().GetComponent<ImprovedAICharacterControl>();

        npcSpawner.Get().GetComponent<LifeControl>().BeforeDeath += SomethinkDead;

        if(zombieMainSpawnersForNpcChck != null)
        {
            for (int i = 0; i < zombieMainSpawnersForNpcChck.Length; i++)
            {
                zombieMainSpawnersForNpcChck[i].THISISSPAAAAAAAAWN += AddZombie;
            }
        }

        // The bar starts full, and ChangeHP then pushes each health change as value.Normalize().
        m_UI.SetHP(1);
        npcLifeCon.ChangeHealth += ChangeHP;


        // NpcRotateCostyl waits one frame before turning the civilian toward the player.
        StartCoroutine(NpcRotateCostyl());

        // StaticData.RUL picks the Russian text over the English one.
        ShowTooltip(true, StaticData.RUL ? "Убей всех зомби!" : "Kill all zombies!");

        RedirectZombieSpawners();

        MusicController.Play(m_AudioClip, true, true);

        StartMission();
    }

    void MissionComplete(bool success)
    {
        MusicController.Stop(true);

        npcLifeCon.ChangeHealth -= ChangeHP;

        m_UI.DestroyThis();

        npcSpawner.Get().GetComponent<LifeControl>().BeforeDeath -= SomethinkDead;

        ShowTooltip(false, null);
    }

    void ChangeHP(FloatValue value)
    {
        m_UI.SetHP(value.Normalize());
    }

    void Update()
    {
        // Once the mission has ended nothing is checked. Otherwise, each time
        // m_CheckTimer.ImprovedTick() returns true, the player's position is set into dest and
        // passed to the current waypoint's Check.
        if (IsMissionEnd)
        {
            return;
        }

        if (m_CheckTimer != null && m_CheckTimer.ImprovedTick())
        {
            SimpleWaypoint target = GetCurrentTarget();

            if (target != null)
            {
                target.Check(dest.Set(Player.CurrentObjectPlayerControl.position));
            }
        }

    }


 

    IEnumerator NpcRotateCostyl()
    {
        // yield return null delays the rest of the coroutine by one frame.
        yield return null;
        
        npcAI.SetRotateTarget(Player.CurrentObjectPlayerControl);
    }


    /// <summary>
    /// Only sets blackScreen, which ScreenIsBlack reports.
    /// </summary>
    public void ShowBlackScreen()
    {
        OnBlackScreen();
    }


    public bool ScreenIsBlack()
    {
        return blackScreen;
    }

    void OnBlackScreen()
    {
        blackScreen = true;
    }

    /// <summary>
    /// Ids at or past the end of the array are ignored. A valid id starts that trigger's spawner at
    /// once, as if its zone had been entered.
    /// </summary>
    public void ActiveZombieWave(int SpawnerTriggerId)
    {
        if (SpawnerTriggerId < zombieMainSpawnersForChckPntTriggers.Length)
        {
            zombieMainSpawnersForChckPntTriggers[SpawnerTriggerId].ManualEnableSpawning();
        }
    }
    /// <summary>
    /// True only after PstPlayerIsHere has run and no counted zombie is alive; a count of zero also
    /// holds before any spawn.
    /// </summary>
    public bool PlayerIsHereAndZombiesIsGone()
    {
        return playerIsHere && !(zombieCount > 0);
    }

    public bool ZombiesIsGone()
    {
        return zombieCount <= 0;
    }


    /// <summary>
    /// Marks the player's arrival, which also enables SetTargetForZombie, and switches the tooltip
    /// to the protect message.
    /// </summary>
    public void PstPlayerIsHere()
    {
        playerIsHere = true;

        ShowTooltip(true, StaticData.RUL ? "Защити мирного жителя!" : "Protect the civilian!");
    }

    public void StartLooking()
    {
        npcAI.SetRotateTarget(Player.CurrentObjectPlayerControl);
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
        npcHasCome = true;
    }

    /// <summary>
    /// Every later spawn from these spawners then goes through RedirectZombie.
    /// </summary>
    public void RedirectZombieSpawners()
    {
        for (int i = 0; i < SpawnersForRedirect.Length; i++)
        {
            SpawnersForRedirect[i].THISISSPAAAAAAAAWN += RedirectZombie;
        }
    }


}
