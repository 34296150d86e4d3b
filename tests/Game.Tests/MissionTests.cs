/*
 * Builds mission objects by hand through EngineLoop.Build, without loading the game scene, and
 * checks when story and tutorial missions end, fail and restart. StoryMission and
 * BuildCutsceneControl make the least a mission needs: an inactive mission object whose
 * Destination waypoints are set into its private m_Tasks, and a CutsceneControl with a panel, a
 * skip button and a bubble. Objects are built inactive and switched on only after their fields are
 * set, so their start-up code sees the finished setup. The player is reached through the static
 * Player fields, which the constructor and Dispose clear around each test.
 */
using System;
using System.Collections.Generic;
using PrilaVan;
using UnityEngine;
using Xunit;

public class MissionTests : GameTest
{
    // The player's statics outlive the objects: no test may see another's player.
    public MissionTests()
    {
        Player.Info = null;
        Player.CurrentObjectPlayerControl = null;
    }

    public override void Dispose()
    {
        // The statics are cleared again after the base cleanup, so what this test set can't reach
        // the next.
        base.Dispose();
        Player.Info = null;
        Player.CurrentObjectPlayerControl = null;
    }

    [Fact]
    public void AStoryMissionEndsWhenThePlayerHasReachedItsWaypointsInOrder()
    {
        GameScene_D_SZ_2_TakeReward mission = null;
        bool? result = null;
        // A bare transform is the whole player here: moving it is all that completes the mission.
        var player = new GameObject("Player").transform;
        // Starting 50 units away puts the player outside the radius of 5 of both waypoints.
        player.position = new Vector3(50f, 0f, 0f);
        Player.CurrentObjectPlayerControl = player;
        EngineLoop.Build(() =>
        {
            BuildCutsceneControl();
            mission = StoryMission(out var go, Vector3.zero, new Vector3(20f, 0f, 0f));
            mission.OnCompleteMission += s => result = s;
            // The handler is attached while the object is inactive, so no completion can be
            // missed.
            go.SetActive(true);
        });
        EngineLoop.Run(10);
        Assert.Null(result);

        // The second waypoint counts only after the first.
        player.position = new Vector3(20f, 0f, 0f);
        EngineLoop.Run(5);
        Assert.Null(result);

        // At 1 unit from the first waypoint, inside its radius of 5, the first waypoint counts.
        player.position = new Vector3(1f, 0f, 0f);
        EngineLoop.Run(3);
        Assert.Null(result);
        // At 19, 1 unit from the second waypoint at 20, the second counts and the mission ends
        // with true.
        player.position = new Vector3(19f, 0f, 0f);
        EngineLoop.Run(3);
        Assert.True(result);
        Assert.True(mission.IsMissionEnd);
    }

    [Fact]
    public void TheTutorialStepEndsOnceWhenThePlayerEntersItsZone()
    {
        Tutorial.GameScene9 mission = null;
        int ends = 0;
        bool? result = null;
        GameObject player = null;
        EngineLoop.Build(() =>
        {
            BuildCutsceneControl();
            BuildCameraRig();

            // A tagged player with a collider and a kinematic Rigidbody makes the trigger zone
            // receive enter events when the transform is moved.
            player = new GameObject("Player") { tag = "Player" };
            player.AddComponent<BoxCollider>();
            player.AddComponent<Rigidbody>().isKinematic = true;
            player.transform.position = new Vector3(50f, 0f, 0f);

            var zone = new GameObject("Zone");
            zone.AddComponent<BoxCollider>().isTrigger = true;
            // A 4 by 4 by 4 box about the origin: the player at the origin is inside and at 50
            // units outside.
            zone.GetComponent<BoxCollider>().size = new Vector3(4f, 4f, 4f);
            zone.AddComponent<TriggerZone>();

            var missionGo = new GameObject("GameScene9");
            // Kept inactive until its fields are set below, so the mission starts with them in
            // place.
            missionGo.SetActive(false);
            mission = missionGo.AddComponent<Tutorial.GameScene9>();
            // Its task waits for a condition the step never meets: only the zone ends it.
            var task = new GameObject("GoToOld").AddComponent<Trigger>();
            task.transform.SetParent(missionGo.transform, false);
            // The condition names the mission object, its script type and its event by string.
            SerializedFields.Set(task.m_Condition, "Target", missionGo);
            SerializedFields.Set(task.m_Condition, "Script", "Tutorial.GameScene9");
            SerializedFields.Set(task.m_Condition, "Event", "Condition_GoToOld");
            SerializedFields.Set(mission, "m_TriggerZone", zone);
            SerializedFields.Set(mission, "m_Tasks", new List<SimpleWaypoint> { task });
            // ends counts every completion, to show the mission ends only once.
            mission.OnCompleteMission += s => { ends++; result = s; };
            missionGo.SetActive(true);
        });
        EngineLoop.Run(10);
        Assert.Null(result);

        player.transform.position = Vector3.zero;
        EngineLoop.Run(3);
        Assert.True(result);
        Assert.True(mission.IsMissionEnd);

        // Leaving the zone and entering it again must not end the mission a second time.
        player.transform.position = new Vector3(50f, 0f, 0f);
        EngineLoop.Run(3);
        player.transform.position = Vector3.zero;
        EngineLoop.Run(3);
        Assert.Equal(1, ends);
    }

    [Fact]
    public void ThePlayersDeathFailsTheStoryMissionWhichRestartsAndThenCompletes()
    {
        var started = new List<string>();
        var failed = new List<string>();
        var restarted = new List<string>();
        var completed = new List<string>();
        // The handlers are kept in variables so the same delegates can be removed at the end; the
        // events are static and would otherwise outlive the test.
        Action<string> onStart = started.Add, onFail = failed.Add, onRestart = restarted.Add, onComplete = completed.Add;
        MiniKostilMissionController.StartMission += onStart;
        MiniKostilMissionController.FailMission += onFail;
        MiniKostilMissionController.Restart += onRestart;
        MiniKostilMissionController.CompleteMission += onComplete;

        MiniKostilMissionController story = null;
        WholeMissionControllerSpawner whole = null;
        EngineLoop.Build(() =>
        {
            BuildCutsceneControl();
            var playerGo = new GameObject("Player");
            // The kill below goes through Player.Info, so this object, with the components it is
            // built with, must be what it points at.
            playerGo.AddComponent<LifeControl>();
            playerGo.AddComponent<CharacterInfo>();
            playerGo.AddComponent<CharacterEffectReceiver>();
            playerGo.AddComponent<Player>();
            playerGo.transform.position = new Vector3(50f, 0f, 0f);

            story = new GameObject("Story").AddComponent<MiniKostilMissionController>();
            // The element type of m_Missions isn't named here, so it is taken from the array's own
            // type and made through Activator, allowing a non-public constructor.
            var ids = SerializedFields.Get<Array>(story, "m_Missions").GetType().GetElementType();
            object entry = Activator.CreateInstance(ids, true);
            // Index Story1 is the id that links this entry to the spawner's SetID below.
            SerializedFields.Set(entry, "Index", "Story1");
            SerializedFields.Set(story, "m_Missions", new[] { entry });

            // The sub-mission prefab: a step holding one mission with one waypoint.
            var step = new GameObject("Step");
            step.SetActive(false);
            step.AddComponent<SubMission>();
            StoryMission(out var missionGo, Vector3.zero).transform.SetParent(step.transform, false);
            // The mission object is on but its parent step is off, so it runs only once the step
            // is active.
            missionGo.SetActive(true);

            whole = new GameObject("Whole").AddComponent<WholeMissionControllerSpawner>();
            SerializedFields.Set(whole, "m_SubMissions", new List<SubMission> { step.GetComponent<SubMission>() });
            // SetID starts the mission whose Index matches, as the started list then shows.
            whole.SetID("Story1");
        });
        EngineLoop.Run(5);
        Assert.Equal(new[] { "Story1" }, started);
        Assert.True(story.HaveMission);

        // Killing the player fails the mission and restarts it, and only one copy of the mission
        // remains under the spawner.
        Player.Info.LifeControl.Kill(null, true);
        EngineLoop.Run(5);
        Assert.Equal(new[] { "Story1" }, failed);
        Assert.Equal(new[] { "Story1" }, restarted);
        Assert.Empty(completed);
        Assert.Single(whole.GetComponentsInChildren<GameScene_D_SZ_2_TakeReward>());

        // Moving the player onto the waypoint at the origin completes the restarted mission.
        Player.CurrentObjectPlayerControl.position = Vector3.zero;
        EngineLoop.Run(5);
        Assert.Equal(new[] { "Story1" }, completed);
        Assert.Single(failed);
        Assert.False(story.HaveMission);
        // Unity's overloaded equality makes this true once the spawner object has been destroyed.
        Assert.True(whole == null);

        MiniKostilMissionController.StartMission -= onStart;
        MiniKostilMissionController.FailMission -= onFail;
        MiniKostilMissionController.Restart -= onRestart;
        MiniKostilMissionController.CompleteMission -= onComplete;
    }

    /// <summary>
    /// The cutscene UI every mission switches to game mode through PrepareToGameScene.
    /// </summary>
    private static void BuildCutsceneControl()
    {
        var root = new GameObject("Cutscene");
        // The root stays inactive while the panel's fields are set and is switched on last, so
        // CutsceneControl wakes with m_UICutscene filled.
        root.SetActive(false);
        var panelGo = new GameObject("Panel");
        panelGo.transform.SetParent(root.transform, false);
        var panel = panelGo.AddComponent<UICutscenePanel>();
        SerializedFields.Set(panel, "m_SkipCutscene", new GameObject("Skip").AddComponent<UIPointerDownUpElements>());
        var bubbleGo = new GameObject("Bubble");
        // The bubble stays off until a cutscene shows it.
        bubbleGo.SetActive(false);
        SerializedFields.Set(panel, "m_Bubble", bubbleGo.AddComponent<Bubble.Bubble>());
        SerializedFields.Set(root.AddComponent<CutsceneControl>(), "m_UICutscene", panel);
        root.SetActive(true);
    }

    /// <summary>
    /// An inactive mission object whose waypoints are Destinations (radius 5) at the points given.
    /// </summary>
    private static GameScene_D_SZ_2_TakeReward StoryMission(out GameObject go, params Vector3[] points)
    {
        go = new GameObject("Mission");
        // Left inactive so the caller can attach handlers before switching it on.
        go.SetActive(false);
        var mission = go.AddComponent<GameScene_D_SZ_2_TakeReward>();
        var tasks = new List<SimpleWaypoint>();
        foreach (var point in points)
        {
            var task = new GameObject("Waypoint").AddComponent<Destination>();
            task.transform.SetParent(go.transform, false);
            // The world position is set after parenting, so each waypoint lands at its point
            // wherever the mission object is.
            task.transform.position = point;
            tasks.Add(task);
        }
        SerializedFields.Set(mission, "m_Tasks", tasks);
        return mission;
    }
}
