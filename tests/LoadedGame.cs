using System;
using System.IO;
using BepInEx;
using BepInEx.Bootstrap;
using Landfall.TABS;
using UnityEngine;
using Xunit;

// Loads the plug-in once for all tests, as the example does, with debug on, and keeps what it logged on the way.
public class LoadedGame
{
    public readonly StringWriter Output = new StringWriter();
    public readonly string LogWithoutServiceLocator, LogWithoutSaveLoader;

    public LoadedGame()
    {
        Console.SetOut(Output);
        Chainloader.Start(typeof(MedievalPlus.UManager).Assembly);
        BaseUnityPlugin plugin = Chainloader.ManagerObject.GetComponent<BaseUnityPlugin>();
        plugin.GetType().GetField("debug").SetValue(plugin, true);
        Engine.RunFrames(5);
        LogWithoutServiceLocator = Output.ToString();
        GameObject emptyLocator = new GameObject("ServiceLocator");
        emptyLocator.AddComponent<ServiceLocator>();
        Engine.RunFrames(5);
        LogWithoutSaveLoader = Output.ToString();
        UnityEngine.Object.Destroy(emptyLocator);
        Game.Boot();
        Engine.RunFrames(5);
    }
}

[CollectionDefinition("game")]
public class GameCollection : ICollectionFixture<LoadedGame>
{
}
