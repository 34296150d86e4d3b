using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine stand-in keeps its state in statics: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from an empty world, with its own player data folder and no input.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected GameTest()
    {
        EngineLoop.Reset();
        Input.ResetInputAxes();
        Application.persistentDataPath = Directory.CreateTempSubdirectory("game-test").FullName;
        // The first frame of the process runs the RuntimeInitializeOnLoadMethod loads; after it,
        // each test loads its own player data.
        EngineLoop.Step();
        StaticData.LoadPlayerData();
    }

    public virtual void Dispose()
    {
        EngineLoop.Reset();
        UnitStaticEvents.ResetGlobalEvents();
    }
}
