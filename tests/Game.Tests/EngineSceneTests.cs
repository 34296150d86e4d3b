using System.Linq;
using UnityEditor.Events;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The engine stand-in's part in the game scene: bodies move, prefab copies keep their events,
/// traffic holds at taken points (the punch's clip event: ControlsSceneTests).
/// </summary>
public class EngineSceneTests : GameTest
{
    [Fact]
    public void TownsmenWalkTheirLanesOnTheGround()
    {
        LoadGameScene();
        // Cops stop to watch the player; the townsmen keep walking (not those riding traffic bikes).
        var walkers = Object.FindObjectsOfType<WalkerController>().Where(w => w.name.StartsWith("Townsman")
            && !w.GetComponent<CharacterInfo>().GetCarControl.CharInVehicle).ToArray();
        Assert.NotEmpty(walkers);
        var start = walkers.Select(w => w.transform.position).ToArray();
        EngineLoop.Run(60);
        for (int i = 0; i < walkers.Length; i++)
        {
            Assert.True((walkers[i].transform.position - start[i]).magnitude > 1f, walkers[i].name + " did not walk");
            // None falls through the ground (a car may throw one up).
            Assert.True(walkers[i].transform.position.y > -0.05f, walkers[i].name + " fell through");
        }
    }

    [Fact]
    public void APrefabButtonsClickReachesItsOwnCopy()
    {
        LoadGameScene();
        var prefab = new GameObject("Prefab");
        var label = new GameObject("Label").AddComponent<FadeText>();
        label.transform.SetParent(prefab.transform, false);
        var button = new GameObject("Close").AddComponent<Button>();
        button.transform.SetParent(prefab.transform, false);
        UnityEventTools.AddPersistentListener(button.onClick, label.Hide);
        Resources.Register("Test/Prefab", prefab);

        var first = (GameObject)Object.Instantiate(Resources.Load("Test/Prefab"));
        var second = (GameObject)Object.Instantiate(Resources.Load("Test/Prefab"));
        Press(first.transform.Find("Close").gameObject);
        Assert.False(first.transform.Find("Label").gameObject.activeSelf);
        Assert.True(second.transform.Find("Label").gameObject.activeSelf);
        Assert.True(label.gameObject.activeSelf);
    }

    [Fact]
    public void TrafficHoldsAtALightsPointAndBehindAHaltedCar()
    {
        LoadGameScene();
        var lane = Object.FindObjectOfType<TSMainManager>().lanes[0];
        // A light holds the point at z = 60 of the northbound lane.
        var light = lane.points.First(p => p.point.z >= 60f);
        light.reservationID = -1;
        EngineLoop.Run(600);

        var cars = Object.FindObjectsOfType<TSTrafficAI>()
            .Where(c => c.NavigateToWaypoints.currentLane == 0 && c.transform.position.z < 60f)
            .OrderByDescending(c => c.transform.position.z).ToArray();
        Assert.True(cars.Length >= 2);
        Assert.InRange(cars[0].transform.position.z, 50f, 59f);
        Assert.True(cars[0].Rigid.velocity.magnitude < 0.01f);
        for (int i = 1; i < cars.Length; i++)
            Assert.True(cars[i - 1].transform.position.z - cars[i].transform.position.z > 5f, "cars overlap");
    }
}
