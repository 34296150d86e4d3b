// The start: the vehicles' part of the game scene: the mediator that hands the car buttons to the
// vehicle being driven, the traffic lights of the road's crossing, and the prefabs of the
// catalogues' motorbikes and of the wrecks that exploded vehicles leave.
using TrafficLightSpace;
using UnityEngine;
using UnityEditor.Events;

public static partial class GameScene
{
    // The crossing of the road (BuildTraffic) where its lights stand, and their phases (seconds).
    private const float CrossingZ = -60f;
    private static readonly TSLight[] CrossingPhases =
    {
        new TSLight { lightType = TrafficLightType.Red, lightTime = 10f },
        new TSLight { lightType = TrafficLightType.Green, lightTime = 10f },
        new TSLight { lightType = TrafficLightType.Yellow, lightTime = 3f },
    };

    private static void BuildVehicles()
    {
        // Beside the PlayerController, whose vehicle control it follows while both live.
        Child(Object.FindObjectOfType<PlayerController>().gameObject, "VehicleControl").AddComponent<VehicleControlMediator>();
        // A car control held when the panel hides is reported let go (VehicleControlMediator reads it so).
        var control = Object.FindObjectOfType<UIGamePanel>().ButtonsCarControl;
        Set(control, "m_ReportReleaseOnHide", true);
        // The car controls, each in its own place: gas over back on the right, left and right
        // steering at the bottom left.
        var buttons = SerializedFields.Get<UIPointerDownUpElements.Element[]>(control, "m_Elements");
        var places = new[] { new Vector2(1150f, 260f), new Vector2(1150f, 100f), new Vector2(100f, 120f), new Vector2(280f, 120f) };
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].Trigger.rectTransform.sizeDelta = new Vector2(150f, 150f);
            buttons[i].Trigger.rectTransform.position = places[i];
        }

        // A light for each lane, holding the lane's point at the crossing while it is not green.
        var lights = new GameObject("TrafficLights");
        var lanes = Object.FindObjectOfType<TSMainManager>().lanes;
        for (int i = 0; i < lanes.Length; i++)
        {
            int point = 0;
            while (Mathf.Abs(lanes[i].points[point].point.z - CrossingZ) > 0.01f) point++;
            var go = Child(lights, "TrafficLight" + i);
            go.transform.position = lanes[i].points[point].point;
            go.AddComponent<MeshRenderer>();
            var light = go.AddComponent<TSTrafficLight>();
            light.info = new TrafficLightInfo();
            light.lights.AddRange(CrossingPhases);
            light.pointsNormalLight.Add(new TSPointReference { lane = i, connector = -1, isConnector = -1, point = point });
        }
        lights.AddComponent<TSTrafficLightController>();
    }

    // Registered with the other prefabs: the motorbikes (Vehicles/Bikes/Game/<id>) and the wrecks of
    // cars and bikes (Vehicles/Cars/Wrecked/W_<id>, Vehicles/Bikes/Wrecked/W_<id>).
    private static void RegisterVehiclePrefabs()
    {
        foreach (CarsKinds kind in System.Enum.GetValues(typeof(CarsKinds)))
            Resources.Register("Vehicles/Cars/Wrecked/W_" + (int)kind, Wreck("W_" + kind, Resources.Load<GameObject>("Vehicles/Cars/Game/" + (int)kind)));
        foreach (MotoKinds kind in System.Enum.GetValues(typeof(MotoKinds)))
        {
            var bike = Bike(kind);
            Resources.Register("Vehicles/Bikes/Game/" + (int)kind, bike);
            Resources.Register("Vehicles/Bikes/Wrecked/W_" + (int)kind, Wreck("W_" + kind, bike));
        }
    }

    // A motorbike: a vehicle with two seats, the rider's seat and grips and the pillion's, and the
    // motorcycle controller. Its body lies below the seat, so that a shot at a rider hits him.
    private static GameObject Bike(MotoKinds kind)
    {
        var bike = Vehicle<MotoInfo, MotoDetails, RMCRealisticMotorcycleController>("Bike_" + kind, 200f, new Vector3(0.8f, 0.7f, 2.2f), 2);
        var info = bike.GetComponent<MotoInfo>();
        info.Kind = kind;
        info.VehicleType = CategoryVehicle.MOTORCYCLE;
        var details = bike.GetComponent<MotoDetails>();
        details.SeatF = Point(bike, "SeatF", new Vector3(0f, 0.8f, 0f));
        details.SeatR = Point(bike, "SeatR", new Vector3(0f, 0.8f, -0.6f));
        details.SteerL = Point(bike, "SteerL", new Vector3(-0.35f, 1f, 0.6f));
        details.SteerR = Point(bike, "SteerR", new Vector3(0.35f, 1f, 0.6f));
        details.IKPointRearL = Point(bike, "IKPointRearL", new Vector3(-0.25f, 0.8f, -0.9f));
        details.IKPointRearR = Point(bike, "IKPointRearR", new Vector3(0.25f, 0.8f, -0.9f));
        details.IKPointLeg = Point(bike, "IKPointLeg", new Vector3(0f, 0.3f, 0.3f));
        return bike;
    }

    // A wreck: the burnt body of a vehicle, the size of its collider, with the model that takes
    // the vehicle's deformed mesh.
    private static GameObject Wreck(string name, GameObject vehicle)
    {
        var wreck = new GameObject(name);
        var body = vehicle.GetComponent<BoxCollider>();
        var box = wreck.AddComponent<BoxCollider>();
        box.center = body.center;
        box.size = body.size;
        var model = Child(wreck, "Model");
        model.AddComponent<MeshFilter>();
        model.AddComponent<MeshRenderer>();
        return wreck;
    }

    // Sets a vehicle that lies on its side or roof back on its wheels.
    private static void Fliper(GameObject vehicle)
    {
        var fliper = vehicle.AddComponent<CarFliper>();
        UnityEventTools.AddPersistentListener(fliper.OnFall, fliper.Flip);
    }
}
