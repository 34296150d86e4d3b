using System.Linq;
using BonusPickup;
using PrilaVan;
using UnityEngine;
using Xunit;
using ZombieSpawner;

public class MonstersSceneTests : GameTest
{
    [Fact]
    public void ZombiesAndCreepersKeepComingOnceThePlayerWalksIntoTheStreetAndADeathThereRestartsHimAwayFromThem()
    {
        LoadGameScene();
        var spawner = GameObject.Find("ZombieSpawner").GetComponent<ZombieMainSpawner>();
        // None come to the start, where the tutorial and the shops are.
        EngineLoop.Run(30 * 21);
        Assert.Empty(spawner.GetEnemies);

        // The first comes after 5 s, then one every 3 s: more than the 3 that once capped the game.
        WalkTo(Street);
        EngineLoop.Run(30 * 21);
        Assert.True(Player.Info.LifeControl.Lived);
        Assert.Equal(6, spawner.GetEnemies.Count);
        Assert.Equal(new[] { "Creeper", "Zombie", "Zombie", "Zombie", "ZombieGold", "Creeper" },
            spawner.GetEnemies.Select(e => e.name.Replace("(Clone)", "")));

        // Killed among them, he takes the death dialog's restart: he comes back far from them.
        Player.Info.LifeControl.Kill(null, true);
        RestartFromTheDeathDialog();
        EngineLoop.Run(30 * 3);
        Assert.True(Player.Info.LifeControl.Lived);
        Assert.InRange(Vector3.Distance(new Vector3(0f, 0f, -30f), Player.Info.TF.position), 0f, 0.01f);
        Assert.All(spawner.GetEnemies, monster => Assert.True(GroundDistance(monster.transform, Player.Info.TF) > 30f));
    }

    [Fact]
    public void AStreetMonsterKilledComesBackOnTheGroundAndGoesForThePlayer()
    {
        LoadGameScene();
        var spawner = GameObject.Find("ZombieSpawner").GetComponent<ZombieMainSpawner>();
        WalkTo(Street);
        // Each monster is killed as it comes within 30 m, until the spawner sends one of them again.
        var killed = new System.Collections.Generic.HashSet<GameObject>();
        GameObject again = null;
        for (int frame = 0; frame < 30 * 90 && again == null; frame++)
        {
            EngineLoop.Step();
            foreach (var monster in spawner.GetEnemies.Where(m => m.GetComponent<LifeControl>().Lived).Distinct().ToList())
            {
                if (killed.Contains(monster)) again = monster;
                else if (GroundDistance(monster.transform, Player.Info.TF) < 30f)
                {
                    killed.Add(monster);
                    monster.GetComponent<LifeControl>().Kill(null, true);
                }
            }
        }
        Assert.NotNull(again);
        float from = GroundDistance(again.transform, Player.Info.TF);
        EngineLoop.Run(30 * 3);
        Assert.InRange(again.transform.position.y, -0.01f, 0.01f);
        Assert.True(GroundDistance(again.transform, Player.Info.TF) < from - 5f);
    }

    // A place at the edge of the east street, whose monsters come once the player has been there.
    private static readonly Vector3 Street = new Vector3(31f, 0f, 45f);

    // The player steps into the street for a frame, so its monsters start coming, and back.
    private static void IntoTheStreetAndBack()
    {
        var at = Player.Info.TF.position;
        StepOnto(Street);
        Player.Info.TF.position = at;
    }

    [Fact]
    public void AZombieHitsThePlayerAgainAndAgainMissesHimGoneAndStrikesNoMoreDead()
    {
        LoadGameScene();
        var life = Player.Info.LifeControl;
        GameObject zombie = null;
        EngineLoop.Build(() => zombie = Object.Instantiate(GameScene.Monster("Zombie", McLife.Zombie), new Vector3(0f, 0f, 8f), Quaternion.Euler(0f, 180f, 0f)));
        var mover = zombie.GetComponent<McLifeMover>();

        // It walks up and strikes 5 a blow, 0.5 s into its attack, and again.
        EngineLoop.Run(85);
        Assert.Equal(95f, life.CurrentHealth);
        EngineLoop.Run(20);
        Assert.Equal(90f, life.CurrentHealth);
        Assert.Equal(McLifeMove.Attack, mover.State);

        // The player steps away as it swings again: the blow misses and it follows him.
        Player.Info.TF.position = new Vector3(-10f, 0f, 0f);
        EngineLoop.Run(30);
        Assert.Equal(90f, life.CurrentHealth);
        Assert.Equal(McLifeMove.Follow, mover.State);

        // Killed as it swings once more, it strikes no more.
        for (int frame = 0; frame < 150 && mover.State != McLifeMove.Attack; frame++) EngineLoop.Step();
        Assert.Equal(McLifeMove.Attack, mover.State);
        zombie.GetComponent<LifeControl>().Kill(null, true);
        EngineLoop.Run(60);
        Assert.Equal(90f, life.CurrentHealth);
    }

    [Fact]
    public void ACreeperReachesThePlayerAndBlowsUp()
    {
        LoadGameScene();
        IntoTheStreetAndBack();
        var life = Player.Info.LifeControl;

        int frames = 0;
        float before = 0f;
        LifeControl creeper = null;
        while ((creeper == null || creeper.Lived) && frames++ < 30 * 25)
        {
            before = life.CurrentHealth;
            EngineLoop.Step();
            creeper = creeper ?? Object.FindObjectsOfType<McLifeInfo>().FirstOrDefault(m => m.lifeform == McLife.Creeper)?.GetComponent<LifeControl>();
        }
        Assert.False(creeper.Lived);
        Assert.InRange(GroundDistance(creeper.transform, life.transform), 1.5f, 3f);
        // The blast takes 25 (a new player has no armour), whatever the zombies took before.
        Assert.Equal(before - 25f, life.CurrentHealth);
    }

    [Fact]
    public void AnEntBossPunchesThePlayerAndDies()
    {
        LoadGameScene();
        var life = Player.Info.LifeControl;
        var ent = EntAhead(4f, "Ent_Big");

        // A punch of 20 (a new player has no armour).
        EngineLoop.Run(30 * 3);
        Assert.Equal(80f, life.CurrentHealth);
        Assert.Equal(McLife.Ent, ent.GetComponent<McLifeInfo>().lifeform);

        // A hit from the player takes it into rage and it punches on; the next one kills it, and a
        // dead Ent swings no more.
        var entLife = ent.GetComponent<LifeControl>();
        entLife.SetDamage(PlayersHit);
        EngineLoop.Run(30 * 2);
        Assert.InRange(life.CurrentHealth, 40f, 60f);
        entLife.SetDamage(PlayersHit);
        Assert.False(entLife.Lived);
        // A blow already swung still lands.
        EngineLoop.Run(45);
        float health = life.CurrentHealth;
        EngineLoop.Run(30 * 3);
        Assert.Equal(health, life.CurrentHealth);
    }

    [Fact]
    public void GoldMonstersTurnGoldAndPayOnlyAfterAFinishedAd()
    {
        LoadGameScene();
        // The start window's gold bonus (button 1) shows an ad; only a finished one turns gold on.
        var window = SerializedFields.Get<UIStartMissionWindow>(ControllerStartMission.I, "m_UI");
        var bonus = SerializedFields.Get<UIPointerDownUpElements>(window, "m_Buttons");
        bonus.Click(1, true);
        bonus.Click(1, false);
        Assert.False(GoldMonstersController.GetUsingGold());
        AdGenerator.SetNextResultForTest(AdStateResult.Finish);
        bonus.Click(1, true);
        bonus.Click(1, false);
        Assert.True(GoldMonstersController.GetUsingGold());

        // A mission's monster spawner, woken now, makes what it spawns gold, and a gold monster pays
        // when it dies.
        GameObject spawner = null;
        EngineLoop.Build(() => spawner = Object.Instantiate(GameScene.MonsterSpawner("GoldMonsters", new Vector3(0f, 0f, 30f), true,
            new[] { "ZombieGold" }, new[] { GameScene.Monster("ZombieGold", McLife.Zombie) }, new[] { 1 }, new[] { 40f })));
        EngineLoop.Run(30 * 6);
        var monster = spawner.GetComponent<ZombieMainSpawner>().GetEnemies.Single();
        var colors = GoldMonstersController.I.GetColors(McLife.Zombie);
        Assert.Equal(colors.AddColor, monster.GetComponent<RenderersContainer>().Renderers[0].material.GetColor("_AddColor"));
        int money = PlayerController.I.ControlCurrency.Money;
        monster.GetComponent<LifeControl>().Kill(Player.Info, true);
        Assert.Equal(money + 50, PlayerController.I.ControlCurrency.Money);
    }

    [Fact]
    public void AKilledMonsterDropsAPickupThePlayerTakes()
    {
        LoadGameScene();
        IntoTheStreetAndBack();
        EngineLoop.Run(30 * 9);
        var monster = GameObject.Find("ZombieSpawner").GetComponent<ZombieMainSpawner>().GetEnemies[1];
        Assert.Equal(McLife.Zombie, monster.GetComponent<McLifeInfo>().lifeform);
        Assert.Null(Object.FindObjectOfType<DropObject>());

        monster.GetComponent<LifeControl>().Kill(Player.Info, true);
        var drop = Object.FindObjectOfType<DropObject>();
        Assert.InRange(GroundDistance(drop.transform, monster.transform), 0f, 2f);
        StepOnto(drop.transform.position);
        Assert.Null(Object.FindObjectOfType<DropObject>());
    }

    [Fact]
    public void ThePlayerTakesMoneyGemsAndAmmoOfAGunItOwnsAndAnEmptyOnePaysNothing()
    {
        LoadGameScene();
        var currency = PlayerController.I.ControlCurrency;
        var weapons = PlayerController.I.ControlWeapon;
        // The player owns a pistol (as bought in the shop), not a minigun.
        weapons.AddWeapon(WeaponsKinds.G_17);
        int money = currency.Money, gems = currency.Gems, ammo = weapons.GetAmmoInfo(WeaponsKinds.G_17).FullAmmo;

        var at = new Vector3(0f, 0f, -6f);
        DropObjectInfo.DropMoney(25, ref at);
        StepOnto(at);
        Assert.Equal(money + 25, currency.Money);
        DropObjectInfo.DropMoney(0, ref at);
        StepOnto(at);
        Assert.Equal(money + 25, currency.Money);
        Assert.Null(Object.FindObjectOfType<DropObject>());
        DropObjectInfo.DropGems(3, ref at);
        StepOnto(at);
        Assert.Equal(gems + 3, currency.Gems);
        DropObjectInfo.DropWeapon(WeaponsKinds.G_17, 12, ref at);
        StepOnto(at);
        Assert.Equal(ammo + 12, weapons.GetAmmoInfo(WeaponsKinds.G_17).FullAmmo);
        DropObjectInfo.DropWeapon(WeaponsKinds.M134, 12, ref at);
        StepOnto(at);
        Assert.False(weapons.CheckAvailable(WeaponsKinds.M134, -1));
    }

    [Fact]
    public void ThePlayerTakesTheBonusesInTheStreets()
    {
        LoadGameScene();
        var life = Player.Info.LifeControl;
        var bonuses = Object.FindObjectsOfType<BonusPickup.BonusPickup>();
        Assert.Equal(8, bonuses.Length);
        foreach (var bonus in bonuses)
        {
            var type = SerializedFields.Get<PickupType>(bonus, "type");
            life.SetMaxHealth();
            life.SetDamage(new IncomeDamageInfo { InDmg = 60f, ReceivedDmg = 60f, IgnoreArmor = true });
            life.SetArmor(0f);
            ControllerMiscPolice.I.Stars = 3;
            StepOnto(bonus.transform.position);
            Assert.False(bonus.gameObject.activeSelf);
            Assert.Equal(type == PickupType.Health ? 100f : 40f, life.CurrentHealth);
            Assert.Equal(type == PickupType.Armor ? 100f : 0f, life.ArmorPoints.Value);
            Assert.Equal(type == PickupType.Antipolice ? 1 : 3, ControllerMiscPolice.I.Stars);
        }
    }

    [Fact]
    public void TheCitySpawnerPutsSmashZombiesRoundTheCameraForTheDriveMission()
    {
        LoadGameScene();
        // As the drive mission sets it: 3 zombies, then a gold one, in turn, ahead of the camera.
        var city = GlobalCitySpawner.Instance;
        city.SetSettingsId("ForDriving");
        city.ResetIterCount();
        city.SetIterCount("OverridedZombieForSmashing", 3);
        city.SetIterCount("OverridedZombieGoldForSmashing", 1);
        city.StartSpawning();
        EngineLoop.Run(30 * 10);

        var monsters = city.GetComponentsInChildren<McLifeInfo>();
        Assert.Equal(city.transform.childCount, monsters.Length);
        Assert.All(monsters, m => Assert.NotNull(m.GetComponent<MonsterDeadFromCarTrigger>()));
        var gold = GoldMonstersController.I.GetColors(McLife.Zombie).AddColor;
        int golden = monsters.Count(m => m.GetComponent<RenderersContainer>().Renderers[0].material.GetColor("_AddColor") == gold);
        Assert.InRange(golden, 1, (monsters.Length + 3) / 4);
    }

    [Fact]
    public void ARagingEntRaisesSpikesUnderAPlayerOutOfReach()
    {
        LoadGameScene();
        var life = Player.Info.LifeControl;
        var ent = EntAhead(12f, "Ent_Big");
        ent.GetComponent<LifeControl>().SetDamage(PlayersHit);

        // In rage (the boss's alone) it stays and raises its spikes: the first right under the player, rising within
        // 1 + 3 + 5 s and hurting 30.
        EngineLoop.Run(30 * 5);
        Assert.Equal(100f, life.CurrentHealth);
        EngineLoop.Run(30 * 5);
        Assert.InRange(life.CurrentHealth, 0f, 70f);
        Assert.Equal(12f, ent.transform.position.z, 2);
    }

    // An Ent as the Ents missions spawn it, z metres north of the player and facing it.
    private static GameObject EntAhead(float z, string name = "Ent_Usual")
    {
        GameObject ent = null;
        EngineLoop.Build(() => ent = Object.Instantiate(GameScene.EntBoss(name), new Vector3(0f, 0f, z), Quaternion.Euler(0f, 180f, 0f)));
        return ent;
    }

    private static IncomeDamageInfo PlayersHit => new IncomeDamageInfo { InDmg = 60f, ReceivedDmg = 60f, Owner = Player.Info };

    private static float GroundDistance(Transform a, Transform b)
    {
        return new Vector2(a.position.x - b.position.x, a.position.z - b.position.z).magnitude;
    }

    // The player stands where a pickup lies, and a physics step sees it walk in.
    private static void StepOnto(Vector3 position)
    {
        Player.Info.transform.position = position;
        EngineLoop.Run(2);
    }
}
