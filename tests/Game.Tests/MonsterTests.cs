using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class MonsterTests : GameTest
{
    [Fact]
    public void ZombieWalksToThePlayerAndHitsItAgainAndAgain()
    {
        LifeControl player = BuildPlayer();
        GameObject source = null;
        player.TakenDamage += (go, args) => source = args.Dmg.Source;
        McLifeMover zombie = BuildMob(McLife.Zombie);

        int frames = StepUntilAttack(zombie);
        Assert.InRange(frames, 75, 95);
        Assert.InRange(Vector3.Distance(zombie.transform.position, player.transform.position), 1.5f, 1.75f);
        // The attack animation is triggered on the next frame.
        EngineLoop.Step();
        Animator anim = zombie.GetComponent<Animator>();
        Assert.False(anim.GetBool(McLifeInfo.McAnim.mc_move));
        Assert.True(anim.GetBool(McLifeInfo.McAnim.mc_atk));
        Assert.Equal(100f, player.CurrentHealth);

        // The blow lands m_AttackTime (0.5 s) after the attack starts, then the zombie follows
        // again and strikes anew.
        EngineLoop.Run(15);
        Assert.Equal(95f, player.CurrentHealth);
        Assert.Same(zombie.gameObject, source);
        EngineLoop.Run(20);
        Assert.Equal(90f, player.CurrentHealth);
    }

    [Fact]
    public void ZombieMissesATargetThatSteppedAwayAndADeadZombieNeverStrikes()
    {
        LifeControl player = BuildPlayer();
        McLifeMover zombie = BuildMob(McLife.Zombie);
        Animator anim = zombie.GetComponent<Animator>();

        StepUntilAttack(zombie);
        player.transform.position = new Vector3(14f, 0f, 0f);
        EngineLoop.Run(20);
        Assert.Equal(100f, player.CurrentHealth);
        Assert.Equal(McLifeMove.Follow, zombie.State);
        Assert.True(anim.GetBool(McLifeInfo.McAnim.mc_move));

        Assert.InRange(StepUntilAttack(zombie), 1, 60);
        zombie.GetComponent<LifeControl>().Kill(null, true);
        EngineLoop.Run(90);
        Assert.Equal(100f, player.CurrentHealth);
        Assert.True(zombie.GetComponent<CapsuleCollider>().isTrigger);
    }

    [Fact]
    public void CreeperBlowsItselfUpNearThePlayerAndTheBlastHurtsThePlayer()
    {
        EngineLoop.Build(() => new GameObject("Effects").AddComponent<McEffectCtrl>());
        LifeControl player = BuildPlayer();
        McLifeMover creeper = BuildMob(McLife.Creeper);
        LifeControl creeperLife = creeper.GetComponent<LifeControl>();

        // A creeper starts its fuse within 3 units, farther than a zombie's reach.
        StepUntilAttack(creeper);
        Assert.InRange(Vector3.Distance(creeper.transform.position, player.transform.position), 2.7f, 3f);
        EngineLoop.Run(33);
        Assert.True(creeperLife.Lived);
        Assert.Equal(100f, player.CurrentHealth);

        // After creeperBoomDelay (1.2 s) it dies and McEffectCtrl's blast (40 by default) reaches
        // the player.
        EngineLoop.Run(5);
        Assert.False(creeperLife.Lived);
        Assert.Equal(60f, player.CurrentHealth);
        EngineLoop.Run(60);
        Assert.Equal(60f, player.CurrentHealth);
    }

    [Fact]
    public void OnlyThePlayersKillOfAPasserbyRaisesThePoliceToOneStar()
    {
        BuildPlayer();
        EventsHandlerPolice police = null;
        LifeControl passerby = null;
        EngineLoop.Build(() =>
        {
            police = new GameObject("Police").AddComponent<EventsHandlerPolice>();
            passerby = new GameObject("Passerby").AddComponent<LifeControl>();
        });
        police.Misc = ControllerMiscPolice.I;

        // A hit on someone who is not a cop is no crime, and nor is a death the player did not cause.
        passerby.SetDamage(new IncomeDamageInfo { InDmg = 30f, ReceivedDmg = 30f, Owner = Player.Info });
        BuildMob(McLife.Zombie).GetComponent<LifeControl>().Kill(null, true);
        Assert.Equal(0, ControllerMiscPolice.I.Stars);

        passerby.Kill(Player.Info, true);
        Assert.Equal(1, ControllerMiscPolice.I.Stars);
    }

    private LifeControl BuildPlayer()
    {
        LifeControl life = null;
        EngineLoop.Build(() =>
        {
            var go = new GameObject("Player");
            go.transform.position = new Vector3(10f, 0f, 0f);
            go.AddComponent<CapsuleCollider>();
            life = go.AddComponent<LifeControl>();
            go.AddComponent<CharacterInfo>();
            go.AddComponent<Player>();
        });
        return life;
    }

    private McLifeMover BuildMob(McLife kind)
    {
        McLifeMover mover = null;
        EngineLoop.Build(() =>
        {
            var go = new GameObject(kind.ToString());
            go.AddComponent<CapsuleCollider>();
            go.AddComponent<LifeControl>();
            go.AddComponent<CharacterInfo>();
            go.AddComponent<Animator>();
            go.AddComponent<NavMeshAgent>();
            go.AddComponent<McLifeInfo>().lifeform = kind;
            mover = go.AddComponent<McLifeMover>();
            SerializedFields.Set(mover, "speed", 3f);
        });
        return mover;
    }

    private static int StepUntilAttack(McLifeMover mob)
    {
        int frames = 0;
        while (mob.State != McLifeMove.Attack && frames < 300)
        {
            EngineLoop.Step();
            frames++;
        }
        return frames;
    }
}
