using System;
using System.IO;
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
        EngineLoop.Reset();
        ResetStatics();
        ProgressCokies.Reload();
        Scenes.Register();
    }

    // A new process starts with no transition running: a test that ended inside one must not
    // leave MANGameManager's static flags set for the next.
    static void ResetStatics()
    {
        foreach (var field in typeof(MANGameManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
        {
            if (field.FieldType.IsValueType)
                field.SetValue(null, Activator.CreateInstance(field.FieldType));
        }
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
