using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using Xunit;

// The engine and the game keep static state: the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the program afresh, with its own empty data folder and the host's scenes.
public abstract class GameTest : IDisposable
{
    protected readonly string dataDir;

    protected GameTest()
    {
        dataDir = Path.Combine(Path.GetTempPath(), "gametest-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dataDir);
        Environment.SetEnvironmentVariable("GAME_DATA_DIR", dataDir);
        Environment.SetEnvironmentVariable("GAME_CLOUD_DIR", Path.Combine(dataDir, "cloud"));
        EngineLoop.Reset();
        ResetStatics();
        ProgressCokies.Reload();
        Scenes.Register();
    }

    // The game's static screen state as a new process has it: a test may end inside a
    // transition, with screens on the hub's stack, or with a garage visit asked for.
    static void ResetStatics()
    {
        foreach (var field in typeof(MANGameManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
        {
            if (field.FieldType.IsValueType)
                field.SetValue(null, Activator.CreateInstance(field.FieldType));
        }
        // Static events of the game and the SDKs drop the handlers of earlier tests' objects.
        foreach (var assembly in new[] { typeof(ProgressCokies).Assembly, typeof(GameWrapperPlatform.GameWrapper).Assembly })
        {
            foreach (var type in assembly.GetTypes())
            {
                if (type.ContainsGenericParameters || (type.Namespace ?? "").StartsWith("UnityEngine"))
                    continue;
                foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
                {
                    var handlers = typeof(Delegate).IsAssignableFrom(field.FieldType) && !field.IsLiteral ? field.GetValue(null) as Delegate : null;
                    if (handlers != null && !field.IsInitOnly)
                        field.SetValue(null, Delegate.Combine(handlers.GetInvocationList().Where(h => !(h.Target is UnityEngine.Object) || (UnityEngine.Object)h.Target != null).ToArray()));
                }
            }
        }
        LogicCrossMenu.Enters.Clear();
        GUIGarageModel.LoadToCar = 0;
        GUIGarageModel.ShowTutorial = default(GUIDataTutorial.eTypeTurorial);
        MANLevelBuilder.friendId = -1;
    }

    // A restart of the program on the same data folder.
    protected void Restart()
    {
        ProgressCokies.Save();
        EngineLoop.Reset();
        ResetStatics();
        ProgressCokies.Reload();
        Scenes.Register();
    }

    protected void Load(string scene, float seconds = 2f)
    {
        SceneManager.LoadScene(scene);
        Program.Run(seconds);
    }

    protected GameObject Find(string path)
    {
        GameObject go = Program.Find(path);
        Assert.True(go != null, "no active object at " + path);
        return go;
    }

    protected void Press(string path, float seconds = 1f)
    {
        PointerInput.Press(Find(path));
        Program.Run(seconds);
    }

    public void Dispose()
    {
        EngineLoop.Reset();
        try
        {
            Directory.Delete(dataDir, true);
        }
        catch (IOException)
        {
        }
    }
}
