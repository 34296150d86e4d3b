using UnityEngine;
using UnityEngine.EventSystems;
using Xunit;

public class VehicleSceneTests : GameTest
{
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

    // A finger (pointer id) going down on or lifting from a car control button (0 gas, 1 back,
    // 2 left, 3 right) where the HUD shows it.
    private static void Finger(int pointer, int button, bool down)
    {
        var buttons = UIGamePanel.I.ButtonsCarControl;
        var elements = SerializedFields.Get<UIPointerDownUpElements.Element[]>(buttons, "m_Elements");
        var data = new PointerEventData(EventSystem.current) { pointerId = pointer, position = elements[button].Trigger.transform.position };
        if (down) ExecuteEvents.Execute(buttons.gameObject, data, ExecuteEvents.pointerDownHandler);
        else ExecuteEvents.Execute(buttons.gameObject, data, ExecuteEvents.pointerUpHandler);
    }

    [Fact]
    public void ThePlayerGetsInACarAndDrivesWithTwoFingers()
    {
        LoadGameScene();
        var car = TakeOut(CategoryVehicle.CAR, (int)CarsKinds.AlfaTown);

        // Gas with one finger, steering right with another: the car speeds up and turns right.
        Finger(1, 0, true);
        Finger(2, 3, true);
        EngineLoop.Run(60);
        float speed = car.linkToController.GetOutput().speed;
        Assert.True(speed > 20f, "speed " + speed);
        Assert.True(car.transform.eulerAngles.y > 10f, "heading " + car.transform.eulerAngles.y);

        // Both fingers lift, the steering one first: nothing stays held.
        Finger(2, 3, false);
        Finger(1, 0, false);
        EngineLoop.Run(2);
        Assert.Equal(0f, car.linkToController.GetOutput().gasInput);

        // The back button brakes to a stop, then drives in reverse.
        Finger(1, 1, true);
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

        Finger(1, 0, true);
        EngineLoop.Run(30);
        Assert.True(bike.transform.position.z > 2f, "at " + bike.transform.position);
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
}
