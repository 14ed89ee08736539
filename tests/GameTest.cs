using System;
using System.Globalization;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game afresh as example/ does: a data folder of its own, the game's
/// process-wide state as a new process has it, the scene built and its first frame run. Console
/// output (what the player would see or hear) is kept in Log.
/// </summary>
public abstract class GameTest : IDisposable
{
    protected readonly string dataFolder;
    protected readonly StringWriter log = new StringWriter();
    readonly TextWriter console = Console.Out;
    protected GameScene scene;
    protected Player player;

    protected GameTest()
    {
        dataFolder = Path.Combine(Path.GetTempPath(), "game-test-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("GAME_DATA", dataFolder);
        Environment.SetEnvironmentVariable("GAME_FB_USER", null);
        // The device language is the machine's; the tests read the English texts.
        CultureInfo.CurrentCulture = CultureInfo.CurrentUICulture = CultureInfo.InvariantCulture;
        Console.SetOut(log);
    }

    protected string Log
    {
        get { return log.ToString(); }
    }

    protected Game game
    {
        get { return scene.game; }
    }

    /// <summary>Starts the game, or starts it again on the same data folder (a new process).</summary>
    protected void Start()
    {
        Engine.NewScene();
        ResetProcessState();
        scene = GameScene.Build();
        Engine.Step();
        player = new Player(scene);
    }

    protected void Tap(string name)
    {
        Assert.True(player.Tap(name), name + " is not shown");
    }

    protected string Look()
    {
        return player.Look();
    }

    /// <summary>
    /// The singletons that live for the whole process are made as a new process would have them:
    /// AppData forgets what it read from the old data folder, MaterialsData reads the new one,
    /// and the store and the randomizer forget the old scene's objects.
    /// </summary>
    static void ResetProcessState()
    {
        foreach (FieldInfo field in typeof(AppData).GetFields(BindingFlags.Instance | BindingFlags.NonPublic | BindingFlags.Public))
        {
            // The values read from SPlayerPrefs (nullable caches) and the round's public state.
            if (Nullable.GetUnderlyingType(field.FieldType) != null || (field.IsPublic && field.FieldType.IsValueType))
            {
                field.SetValue(AppData.Instance, field.FieldType.IsValueType && Nullable.GetUnderlyingType(field.FieldType) == null ? Activator.CreateInstance(field.FieldType) : null);
            }
        }
        foreach (MaterialInfo material in MaterialsData.Instance.Materials)
        {
            material.isBought = false;
            material.isActive = false;
        }
        typeof(MaterialsData).GetConstructor(BindingFlags.Instance | BindingFlags.NonPublic, Type.EmptyTypes).Invoke(MaterialsData.Instance, null);
        typeof(Purchaser).GetField("m_StoreController", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        typeof(Purchaser).GetField("m_StoreExtensionProvider", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
        typeof(ObjectsRandomizer).GetField("objects", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
    }

    public void Dispose()
    {
        Console.SetOut(console);
        Engine.NewScene();
        Environment.SetEnvironmentVariable("GAME_DATA", null);
        try { Directory.Delete(dataFolder, true); } catch (IOException) { }
    }
}
