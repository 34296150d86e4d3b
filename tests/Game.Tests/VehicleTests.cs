using UnityEngine;
using Xunit;

public class VehicleTests : GameTest
{
    private CharacterInfo player;
    private CarInfo car;
    private UIPointerDownUpElements carButtons;

    // The game scene's player, camera rig, on-screen controls and car HUD, with one AlfaTown car at
    // (5,0,0) facing +z; the player stands at the origin.
    private void BuildScene()
    {
        EngineLoop.Build(() =>
        {
            BuildInputRig();
            BuildCameraRig();
            player = BuildPlayer(inventory: true);
            // Seating resets the weapon and the combat transition, so the player has both.
            SerializedFields.Set(player.gameObject.AddComponent<CharacterCombat>(), "Chest", player.transform);
            player.gameObject.AddComponent<IKController>();

            // The HUD's own Start wires the whole on-foot HUD; only its car part is used here.
            var hud = new GameObject("GamePanel").AddComponent<UIGamePanel>();
            hud.enabled = false;
            hud.Car = new GameObject("Car");
            carButtons = new GameObject("CarButtons").AddComponent<UIPointerDownUpElements>();
            SerializedFields.Set(carButtons, "m_Elements", new[]
            {
                new UIPointerDownUpElements.Element(), new UIPointerDownUpElements.Element(),
                new UIPointerDownUpElements.Element(), new UIPointerDownUpElements.Element(),
            });
            hud.ButtonsCarControl = carButtons;
            new GameObject("VehicleControl").AddComponent<VehicleControlMediator>();

            car = BuildCar(new Vector3(5f, 0f, 0f));
        });
        EngineLoop.Step();
    }

    private static CarInfo BuildCar(Vector3 pos)
    {
        var go = new GameObject("Car");
        go.layer = 29;
        go.transform.position = pos;
        // No ground here: the car does not fall.
        go.AddComponent<Rigidbody>().useGravity = false;
        go.AddComponent<BoxCollider>().size = new Vector3(2f, 1.5f, 4.5f);
        go.AddComponent<VehicleLifeControl>();
        go.AddComponent<VehicleEffectReceiver>();
        go.AddComponent<TSNavigation>();
        go.AddComponent<TSTrafficAI>();
        go.AddComponent<GtaStyleCarController>();
        var info = go.AddComponent<CarInfo>();
        var details = go.AddComponent<CarDetails>();
        var body = new GameObject("Body");
        body.transform.SetParent(go.transform, false);
        body.AddComponent<MeshFilter>();
        SerializedFields.Set(details, "ModelRenderer", body.AddComponent<MeshRenderer>());
        var doorL = new GameObject("DoorL");
        doorL.transform.SetParent(go.transform, false);
        doorL.transform.localPosition = new Vector3(-1f, 0f, 0.5f);
        var doorR = new GameObject("DoorR");
        doorR.transform.SetParent(go.transform, false);
        doorR.transform.localPosition = new Vector3(1f, 0f, 0.5f);
        SerializedFields.Set(details, "Doors", new[] { doorL.transform, doorR.transform });
        SerializedFields.Set(info, "Kind", CarsKinds.AlfaTown);
        return info;
    }

    [Fact]
    public void ThePlayerGetsInDrivesOnGasAndGetsOut()
    {
        BuildScene();
        VehicleUserMover control = PlayerController.I.VehicleControl;

        control.ForceSeatInVehicle(car);
        Assert.True(control.IsPlayerControlled());
        Assert.True(player.GetCarControl.CharInVehicle);
        Assert.Same(player.gameObject, car.DetailsVehicle.GetDriver());
        Assert.Same(car.transform, Player.CurrentObjectPlayerControl);
        Assert.False(player.gameObject.activeSelf);
        Assert.True(UIGamePanel.I.Car.activeSelf);

        // The forward button of the car controls: the gas reaches the car in the first frame, then
        // 30 fixed steps of 1/30 s at 8 m/s² take it to 8 m/s (28.8 km/h) over 4.13 m along +z.
        carButtons.Click(0, true);
        EngineLoop.Run(31);
        Assert.Equal(5f, car.transform.position.x, 3);
        Assert.Equal(4.13f, car.transform.position.z, 2);
        Assert.Equal(28.8f, car.linkToController.GetOutput().speed, 1);

        control.GetOutOfVehicle();
        Assert.False(control.IsPlayerControlled());
        Assert.False(player.GetCarControl.CharInVehicle);
        Assert.Null(car.DetailsVehicle.GetDriver());
        Assert.True(player.gameObject.activeSelf);
        Assert.Null(player.transform.parent);
        Assert.Same(player.transform, Player.CurrentObjectPlayerControl);
        // By the left door: half the car's width and 0.5 m out from its side.
        Vector3 carPos = car.transform.position;
        Assert.Equal(carPos.x - 1.5f, player.transform.position.x, 3);
        Assert.Equal(carPos.z + 0.5f, player.transform.position.z, 3);

        // With the button still held, the empty car no longer takes the gas.
        EngineLoop.Run(10);
        Assert.Equal(carPos, car.transform.position);
    }

    [Fact]
    public void ALockedCarCannotBeEnteredAndTakesNoGas()
    {
        BuildScene();
        VehicleUserMover control = PlayerController.I.VehicleControl;
        // The tutorial locks its cars this way.
        car.DetailsVehicle.BlockSeat = true;

        Assert.False(player.GetCarControl.ForceSeatInVehicle(car));
        Assert.False(control.IsPlayerControlled());
        Assert.False(player.GetCarControl.CharInVehicle);
        Assert.Null(car.DetailsVehicle.GetDriver());
        Assert.True(player.gameObject.activeSelf);

        carButtons.Click(0, true);
        EngineLoop.Run(10);
        Assert.Equal(new Vector3(5f, 0f, 0f), car.transform.position);
    }

    [Fact]
    public void AWreckedCarKillsItsDriverAndThrowsHimOut()
    {
        BuildScene();
        VehicleUserMover control = PlayerController.I.VehicleControl;
        control.ForceSeatInVehicle(car);
        Resources.Register("Game/VisualEffects/Explosion", new GameObject("Explosion"));

        car.GetComponent<IReceiver>().EffectReceiver.SetEffect(new DamageEffect { Damage = 1000f }, null);

        Assert.False(car.LifeControlVehicle.Lived);
        Assert.False(car.gameObject.activeSelf);
        Assert.False(player.LifeControl.Lived);
        Assert.False(player.GetCarControl.CharInVehicle);
        Assert.False(control.IsPlayerControlled());
        Assert.Null(car.DetailsVehicle.GetDriver());
        Assert.Null(player.transform.parent);
        Assert.True(player.gameObject.activeInHierarchy);
        Assert.Same(player.transform, Player.CurrentObjectPlayerControl);
    }
}
