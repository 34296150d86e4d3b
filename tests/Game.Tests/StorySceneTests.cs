using System;
using Object = UnityEngine.Object;
using System.Collections.Generic;
using PrilaVan;
using UnityEngine;
using Xunit;

public class StorySceneTests : GameTest
{
    [Fact]
    public void ANewGameBeginsTheTutorialWithItsCutscene()
    {
        var started = new List<string>();
        Action<string> onStart = started.Add;
        MiniKostilMissionController.StartMission += onStart;
        LoadGameScene();
        EngineLoop.Run(5);
        MiniKostilMissionController.StartMission -= onStart;
        Assert.Equal(new[] { "Tutorial" }, started);
        Assert.True(GameObject.Find("CutscenePanel").activeInHierarchy);
        Assert.NotNull(Object.FindObjectOfType<Tutorial.Scene1>());

        Press(GameObject.Find("CutscenePanel").transform.Find("m_SkipCutscene").gameObject);
        EngineLoop.Run(5);
        Assert.Null(Object.FindObjectOfType<Tutorial.Scene1>());
        Assert.NotNull(Object.FindObjectOfType<Tutorial.GameScene1>());
        Assert.True(GameObject.Find("AttackHint") != null);
        Assert.Equal(0f, Time.timeScale);

        // The hint takes a press once it has been shown 2 s.
        var hint = GameObject.Find("TutorialPanel").transform.Find("Hint").gameObject;
        EngineLoop.Run(150);
        Press(hint);
        EngineLoop.Run(5);
        Assert.Equal(1f, Time.timeScale);
        Assert.Null(GameObject.Find("AttackHint"));
    }
}
