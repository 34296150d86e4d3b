// The start: does what Unity does when the game starts. It registers the game scene, loads it,
// runs the engine loop for the frames given on the command line and quits. Not a feature of the game.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Program
{
    public static int Main(string[] args)
    {
        int frames = args.Length > 0 ? int.Parse(args[0]) : 300;
        EngineLoop.Build(GameScene.RegisterPrefabs);
        SceneManager.Register(GameScene.BuildIndex, GameScene.Name, GameScene.Build);
        SceneManager.LoadScene(GameScene.BuildIndex);
        EngineLoop.Run(frames);
        EngineLoop.Quit();
        Console.WriteLine("host: ran " + frames + " frames");
        return 0;
    }
}
