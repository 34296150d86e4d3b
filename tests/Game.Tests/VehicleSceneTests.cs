using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using Xunit;

public class VehicleSceneTests : GameTest
{
    // A vehicle of the catalogue set down where the garage or the car shop puts one out.
    private static GroundVehicle Spawn(CategoryVehicle category, int id, Vector3 pos)
    {
        return (GroundVehicle)VehiclesMiscStaticData.CreateVehicle((int)category, id, pos, Quaternion.identity);
    }

    // A vehicle of the catalogue taken out of the garage: set down beside the player, who sits in
    // it (GarageController).
    private static GroundVehicle TakeOut(CategoryVehicle category, int id)
    {
        var veh = Spawn(category, id, new Vector3(2.5f, 0f, 0f));
        PlayerController.I.VehicleControl.ForceSeatInVehicle(veh);
        EngineLoop.Run(2);
        Assert.True(PlayerController.I.VehicleControl.IsPlayerControlled());
        Assert.Same(veh.transform, Player.CurrentObjectPlayerControl);
        return veh;
    }

    [Fact]
    public void ThePlayerGetsInACarAndDrivesWithTwoFingers()
    {
        LoadGameScene();
        var car = TakeOut(CategoryVehicle.CAR, (int)CarsKinds.AlfaTown);

        // Gas with one finger, steering right with another: the car speeds up and turns right.
        CarButton(1, 0, true);
        CarButton(2, 3, true);
        EngineLoop.Run(60);
        float speed = car.linkToController.GetOutput().speed;
        Assert.True(speed > 20f, "speed " + speed);
        Assert.True(car.transform.eulerAngles.y > 10f, "heading " + car.transform.eulerAngles.y);

        // Both fingers lift, the steering one first: nothing stays held.
        CarButton(2, 3, false);
        CarButton(1, 0, false);
        EngineLoop.Run(2);
        Assert.Equal(0f, car.linkToController.GetOutput().gasInput);

        // The back button brakes to a stop, then drives in reverse.
        CarButton(1, 1, true);
        EngineLoop.Run(90);
        var output = car.linkToController.GetOutput();
        Assert.True(output.reverseGear);
        Assert.True(output.speed > 5f, "reverse speed " + output.speed);
    }

    [Fact]
    public void ThePlayerRidesAMotorbikeOfTheCatalogue()
    {
        LoadGameScene();
        var bike = TakeOut(CategoryVehicle.MOTORCYCLE, (int)MotoKinds.FlashA);
        Assert.Equal("Flash A", StaticDataObjects.Moto.GetInfo(bike.ID.ID).Name);

        CarButton(1, 0, true);
        EngineLoop.Run(30);
        Assert.True(bike.transform.position.z > 2f, "at " + bike.transform.position);
    }

    [Fact]
    public void ACopsShotsAtARiderOnAMotorbikeHitTheRider()
    {
        LoadGameScene();
        var bike = TakeOut(CategoryVehicle.MOTORCYCLE, (int)MotoKinds.FlashA);
        var cop = Object.FindObjectsOfType<NPC_HumanAI_Townspeople>().First(t => t.IsCop && t.gameObject.activeInHierarchy).GetComponent<CharacterInfo>();
        int rider = 0, onBike = 0;
        Player.Info.LifeControl.TakenDamage += (sender, args) => rider++;
        bike.LifeControl.TakenDamage += (sender, args) => onBike++;
        // A cop 12 m off fires at the rider's aim point for a second, as his fight's shooting does,
        // from every side in turn.
        for (int side = 0; side < 360; side += 15)
        {
            for (int frame = 0; frame < 30; frame++)
            {
                cop.TF.position = bike.transform.position + Quaternion.Euler(0f, side, 0f) * Vector3.forward * 12f;
                cop.TF.LookAt(new Vector3(bike.transform.position.x, cop.TF.position.y, bike.transform.position.z));
                cop.CombatControl.Target = Player.Info.TF.FindAimTF("AimPoint");
                cop.CombatControl.InputData.Attack = 1;
                EngineLoop.Step();
            }
            Player.Info.LifeControl.SetHealth(100f);
        }
        // Nearly every hit is the rider's: the bike's body lies below him.
        Assert.True(rider > 5 * onBike, rider + " hits on the rider, " + onBike + " on the bike");
    }

    [Fact]
    public void ThePlayerStopsATrafficMotorbikeRidesItAndGetsOff()
    {
        LoadGameScene();
        EngineLoop.Run(2);
        var bike = Object.FindObjectsOfType<MotoInfo>().First(b => b.gameObject.activeInHierarchy);
        var rider = bike.DetailsVehicle.GetDriver();

        // He stands in its lane ahead of it: it stops short of him; he steps up to it.
        Player.Info.TF.position = bike.transform.position + bike.transform.forward * 12f;
        EngineLoop.Run(60);
        WalkTo(bike.transform.position + bike.transform.forward * 2.6f);
        EngineLoop.Run(15);

        // The car button: he takes the rider's seat; the HUD shows the car controls.
        PressCarButton();
        EngineLoop.Run(120);
        Assert.Same(bike, PlayerController.I.VehicleControl.GetVehicle());
        Assert.Same(Player.Info.GO, bike.DetailsVehicle.GetDriver());
        Assert.NotSame(rider, bike.DetailsVehicle.GetDriver());
        Assert.True(UIGamePanel.I.Car.activeSelf);
        var at = bike.transform.position;
        CarButton(1, 0, true);
        EngineLoop.Run(30);
        CarButton(1, 0, false);
        Assert.True(Vector3.Distance(at, bike.transform.position) > 2f, "at " + bike.transform.position);

        // The same button lets him off; he walks again.
        EngineLoop.Run(60);
        PressCarButton();
        EngineLoop.Run(60);
        Assert.Null(PlayerController.I.VehicleControl.GetVehicle());
        Assert.True(Player.Info.TF.parent == null && !Player.Info.RB.isKinematic);
        Assert.True(UIGamePanel.I.Char.activeSelf && !UIGamePanel.I.Car.activeSelf);
    }

    [Fact]
    public void ThePlayerWalksToACarWaitingAtTheRedLightAndPullsItsDriverOut()
    {
        LoadGameScene();
        // By the stick to the roadside, past the shops' doors, and down to the crossing, where
        // southbound cars (x = 24) wait at the red light from 23 s.
        WalkTo(new Vector3(26.3f, 0f, -10f));
        WalkTo(new Vector3(26.3f, 0f, -48f));
        EngineLoop.Run(30 * 3);
        var car = Object.FindObjectsOfType<CarInfo>().Where(c => c.gameObject.activeInHierarchy && c.transform.position.x > 23f
            && c.RB.velocity.magnitude < 0.01f && !c.GetComponent<CarDetails>().Police).OrderBy(c => Mathf.Abs(c.transform.position.z + 48f)).First();
        var driver = car.DetailsVehicle.GetDriver().GetComponent<CharacterInfo>();

        // Beside its left door, the car button: he walks to the door and takes the driver's seat.
        WalkTo(new Vector3(26.3f, 0f, car.transform.position.z));
        EngineLoop.Run(15);
        PressCarButton();
        EngineLoop.Run(30);
        Assert.Same(car, PlayerController.I.VehicleControl.GetVehicle());
        Assert.Same(Player.Info.GO, car.DetailsVehicle.GetDriver());
        Assert.False(driver.GetCarControl.CharInVehicle);
        Assert.True(driver.GO.activeInHierarchy && driver.TF.parent == null);

        // The same button lets him out by the car's side; the empty car takes no gas.
        PressCarButton();
        EngineLoop.Run(5);
        Assert.Null(PlayerController.I.VehicleControl.GetVehicle());
        Assert.Same(Player.Info.TF, Player.CurrentObjectPlayerControl);
        Assert.True(Player.Info.GO.activeSelf && Player.Info.TF.parent == null);
        Assert.InRange((Player.Info.TF.position - car.transform.position).magnitude, 1.5f, 3f);
        float at = car.transform.position.z;
        CarButton(1, 0, true);
        EngineLoop.Run(10);
        Assert.Equal(at, car.transform.position.z, 3);
    }

    [Fact]
    public void ALockedCarIsNotTakenAndACarDestroyedUnderThePlayerKillsHim()
    {
        LoadGameScene();
        // Beside the player, a car locked as the tutorial locks its cars: the car button does nothing.
        var car = Spawn(CategoryVehicle.CAR, (int)CarsKinds.AlfaTown, new Vector3(2.5f, 0f, 0f));
        car.DetailsVehicle.BlockSeat = true;
        EngineLoop.Run(20);
        PressCarButton();
        EngineLoop.Run(30);
        Assert.False(Player.Info.GetCarControl.CharInVehicle);

        // Unlocked, it is taken; destroyed under him, it kills him and throws him out.
        car.DetailsVehicle.BlockSeat = false;
        EngineLoop.Run(20);
        PressCarButton();
        EngineLoop.Run(30);
        Assert.Same(car, PlayerController.I.VehicleControl.GetVehicle());
        car.GetComponent<IReceiver>().EffectReceiver.SetEffect(new DamageEffect { Damage = 1000f }, null);
        Assert.False(Player.Info.LifeControl.Lived);
        Assert.False(Player.Info.GetCarControl.CharInVehicle);
        Assert.Null(Player.Info.TF.parent);
        Assert.Same(Player.Info.TF, Player.CurrentObjectPlayerControl);
    }

    [Fact]
    public void ABurningCarExplodesAndLeavesAWreck()
    {
        LoadGameScene();
        // A car parked down the street, out of the blast's reach.
        var car = Spawn(CategoryVehicle.CAR, (int)CarsKinds.BigJim, new Vector3(0f, 0f, 20f));
        EngineLoop.Run(2);
        Vector3 at = car.transform.position;

        // A hit that leaves it half its health sets it on fire; the fire burns it out.
        car.LifeControl.SetDamage(60f);
        Assert.True(car.LifeControl.IsFire);
        EngineLoop.Run(30 * 10);

        Assert.False(car.LifeControl.Lived);
        var wreck = GameObject.Find("W_BigJim(Clone)");
        Assert.True((wreck.transform.position - at).magnitude < 0.01f);
    }

    [Fact]
    public void ACarLeftOnItsSideIsSetBackOnItsWheels()
    {
        LoadGameScene();
        var car = TakeOut(CategoryVehicle.CAR, (int)CarsKinds.AlfaTown);
        // Lying on its side, as a crash leaves it.
        car.transform.position = new Vector3(2.5f, 1f, 0f);
        car.transform.rotation = Quaternion.Euler(0f, 30f, 90f);

        // Five seconds stuck on its side, then it stands on its wheels, facing the way it faced.
        EngineLoop.Run(30 * 5 + 10);
        Assert.Equal(1f, Vector3.Dot(car.transform.up, Vector3.up), 3);
        Assert.Equal(30f, car.transform.eulerAngles.y, 1);
    }

    [Fact]
    public void APlayerRunOverByATrafficCarFallsGetsUpAndWalksOnByTheStick()
    {
        LoadGameScene();
        EngineLoop.Run(30 * 3);
        // A traffic car on its way finds him on the road before it.
        var car = Object.FindObjectsOfType<TSTrafficAI>().First(c => c.Rigid.velocity.magnitude > 3f);
        var player = Player.Info;
        player.TF.position = car.transform.position + car.Rigid.velocity.normalized * 2.5f;
        EngineLoop.Step();
        Assert.True(player.LifeControl.CurrentHealth < 100f);
        Assert.True(player.MoveControl.IsFallState);
        // He lies for his fall and gets up (a second each), and the stick walks him off the road.
        EngineLoop.Run(30 * 2 + 5);
        Assert.False(player.MoveControl.IsFallState);
        var from = player.TF.position;
        WalkTo(from + new Vector3(-5f, 0f, 0f));
        Assert.InRange(Vector3.Distance(player.TF.position, from + new Vector3(-5f, 0f, 0f)), 0f, 0.6f);
    }

    [Fact]
    public void TrafficStopsAtTheCrossingsRedLightAndGoesOnGreen()
    {
        LoadGameScene();
        // The crossing's lights (z = -60) start with 10 s of red: southbound cars wait short of it.
        EngineLoop.Run(30 * 8);
        var waiting = Object.FindObjectsOfType<TSTrafficAI>()
            .Where(c => c.NavigateToWaypoints.currentLane == 1 && c.transform.position.z > -60f && c.transform.position.z < -50f).ToArray();
        Assert.NotEmpty(waiting);
        Assert.All(waiting, c => Assert.True(c.Rigid.velocity.magnitude < 0.01f));

        EngineLoop.Run(30 * 5);
        Assert.Contains(waiting, c => c.transform.position.z < -60f);
    }

    // The player's shot kills a townsman.
    private static void KillATownsman()
    {
        var townsman = Object.FindObjectsOfType<NPC_HumanAI_Townspeople>().First(t => !t.IsCop && t.gameObject.activeInHierarchy);
        var shot = new DamageEffect { Damage = 1000f }.Set(Player.Info.GO, Player.Info);
        townsman.GetComponent<IReceiver>().EffectReceiver.SetEffect(shot, Player.Info.GO);
    }

    [Fact]
    public void AKilledTownsmanLightsAStarWhoseRatingFallsOnceThePlayerIsAway()
    {
        LoadGameScene();
        // A hit on a townsman is no crime, nor a death the player did not cause; his kill is.
        var townsmen = Object.FindObjectsOfType<NPC_HumanAI_Townspeople>().Where(t => !t.IsCop && t.gameObject.activeInHierarchy).ToArray();
        townsmen[1].GetComponent<LifeControl>().SetDamage(new IncomeDamageInfo { InDmg = 30f, ReceivedDmg = 30f, Owner = Player.Info });
        townsmen[2].GetComponent<LifeControl>().Kill(null, true);
        Assert.Equal(0, ControllerMiscPolice.I.Stars);
        KillATownsman();
        var stars = SerializedFields.Get<Image[]>(UIGamePanel.I.InfoBars.PoliceStars, "m_Images");
        Assert.Equal(new[] { "StarOn", "StarOff", "StarOff" }, stars.Take(3).Select(i => i.sprite.name));

        // He drives off, out of the cops' sight: the rating falls every 10 s.
        TakeOut(CategoryVehicle.CAR, (int)CarsKinds.AlfaTown);
        CarButton(1, 0, true);
        EngineLoop.Run(30 * 8);
        var rating = ControllerUIPolice.I.CrimeRate.Slider;
        float before = rating.value;
        EngineLoop.Run(30 * 22);
        Assert.True(rating.value < before, rating.value + " after " + before);
    }

    [Fact]
    public void AfterAKillFootCopsAttackThePlayerAndPoliceCarsChaseHim()
    {
        LoadGameScene();
        KillATownsman();
        EngineLoop.Run(30 * 3);

        var cops = Object.FindObjectsOfType<NPC_HumanAI_Townspeople>().Where(t => t.IsCop && t.gameObject.activeInHierarchy)
            .Select(t => t.GetComponent<NPC_HumanAI_Controller>()).ToArray();
        Assert.Contains(cops, c => c.FightTarget == Player.Info.TF && c.currState == AI_NPC_States.FightingState);
        var policeCars = Object.FindObjectsOfType<CarDetails>().Where(c => c.Police && c.gameObject.activeInHierarchy).ToArray();
        Assert.Contains(policeCars, c => c.GetComponent<TSTrafficAI>().GetMode() == TSTrafficAI.AIMode.Chaser);
    }

    [Fact]
    public void APoliceCarBesideThePlayersStoppedCarFillsTheBustedBar()
    {
        LoadGameScene();
        KillATownsman();
        TakeOut(CategoryVehicle.CAR, (int)CarsKinds.AlfaTown);
        var police = ControllerUIPolice.I;
        Assert.False(police.BustedMessage.activeSelf);

        EngineLoop.Run(30 * 8);
        Assert.Equal(1f, police.Busted.Slider.value);
        Assert.True(police.BustedMessage.activeSelf);
    }

    [Fact]
    public void TownsmenTakeFrightAtThePlayersShot()
    {
        LoadGameScene();
        CharacterHelper.GiveCharacterWeapon(Player.Info.Inventory, WeaponsKinds.G_17, true);
        EngineLoop.Run(20);
        // The townsmen in the streets (not the riders of traffic bikes).
        var townsmen = Object.FindObjectsOfType<NPC_HumanAI_Townspeople>().Where(t => !t.IsCop && t.gameObject.activeInHierarchy
            && !t.GetComponent<CharacterInfo>().GetCarControl.CharInVehicle).Select(t => t.GetComponent<NPC_HumanAI_Controller>()).ToArray();
        Assert.All(townsmen, t => Assert.Equal(AI_NPC_States.FreedomState, t.currState));

        // A finger on the attack button fires the gun.
        var attack = UIGamePanel.I.transform.Find("Char/AttackButton/Areas/Button0").position;
        Touch(attack.x, attack.y, TouchPhase.Began);
        EngineLoop.Run(15);
        Input.SetTouches();
        // Each takes the shot's fear points; those it frightens enough run.
        Assert.Contains(townsmen, t => t.currState == AI_NPC_States.FearState);
    }

    [Fact]
    public void ATownsmanPushedAgainAndAgainFightsThePlayer()
    {
        LoadGameScene();
        EngineLoop.Run(5);
        var townsman = Object.FindObjectsOfType<NPC_HumanAI_Controller>().First(c => c.gameObject.activeInHierarchy && c.transform.parent == null
            && !c.GetComponent<NPC_HumanAI_Townspeople>().IsCop && c.npc_main.npc_AI_Behavior != NPC_AI_MBehavior.Cowardly);

        // The player bumps into him, steps back, and bumps into him again.
        for (int i = 0; i < 8 && townsman.currState != AI_NPC_States.FightingState; i++)
        {
            Player.Info.TF.position = townsman.transform.position + townsman.transform.forward * 0.4f;
            EngineLoop.Run(3);
            Player.Info.TF.position = townsman.transform.position + townsman.transform.forward * 3f;
            EngineLoop.Run(3);
        }
        Assert.Equal(AI_NPC_States.FightingState, townsman.currState);
        Assert.Same(Player.Info.TF, townsman.FightTarget);

        // He shoots the player with the gun every townsman carries. Where the player steps back lies
        // an armour pickup: that armour spent, each shot takes health, well before the city's
        // zombies come.
        Player.Info.LifeControl.SetArmor(0f);
        EngineLoop.Run(30 * 2);
        Assert.True(Player.Info.LifeControl.CurrentHealth < 100f);
    }

    [Fact]
    public void AnUnarmedTownsmanInAFightPunchesThePlayer()
    {
        LoadGameScene();
        EngineLoop.Run(5);
        // A townsman without a gun (the scene's all carry one: nothing sets GiveRandWeapon), 3 m off,
        // takes the player as his fight target: he closes in and punches with his fists.
        var townsman = Object.FindObjectsOfType<NPC_HumanAI_Controller>().First(c => c.gameObject.activeInHierarchy && c.transform.parent == null
            && !c.GetComponent<NPC_HumanAI_Townspeople>().IsCop);
        townsman.haveWeapon = false;
        townsman.transform.position = Player.Info.TF.position + new Vector3(0f, 0f, 3f);
        townsman.FightTarget = Player.CurrentObjectPlayerControl;
        EngineLoop.Run(30 * 3);
        Assert.Equal(AI_NPC_States.FightingState, townsman.currState);
        Assert.True(Player.Info.LifeControl.CurrentHealth < 100f);
        // His fists hurt only the player.
        Assert.Equal(100f, townsman.GetComponent<LifeControl>().CurrentHealth);
    }
}
