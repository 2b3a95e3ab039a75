/*
 * Base class for the tests. Its constructor runs before each test, resetting the engine and the
 * static state of SceneChanger and FallingCheckerFensanix, and subscribing Program.Fill and a
 * per-name load counter to sceneLoaded. Tests then open scenes and advance frames through the
 * static helpers.
 */
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from a clean world whose scenes are filled as play/ fills them.
/// </summary>
public abstract class World
{
    protected static readonly string[] GameScenes = { "TestScene", "PauseSceneN", "SceneWinN", "SceneLostN", "GameProcessInterface" };
    protected static readonly string[] MenuScenes = { "MainMenuScreenN", "SettingsSceneN", "SceneCreditsN", "SceneGuideBook" };
    protected readonly Dictionary<string, int> loads_ = new Dictionary<string, int>();

    protected World()
    {
        Engine.Reset();
        SceneChanger.levels.Clear();
        SceneChanger.levelsLoaded.Clear();
        SceneChanger.asyncOperations.Clear();
        // Restores isNeedRestart_ to true, since static state carries over from earlier tests.
        typeof(SceneChanger).GetField("isNeedRestart_", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, true);
        FallingCheckerFensanix.OnFalling = null;
        FallingCheckerFensanix.OnGround = null;
        SceneManager.sceneLoaded += Program.Fill;
        // Counts every load per scene name; tests compare these counts with the expected number of
        // loads and reloads.
        SceneManager.sceneLoaded += (scene, mode) => loads_[scene.name] = loads_.GetValueOrDefault(scene.name) + 1;
    }

    protected static SceneChanger Open(string scene)
    {
        SceneManager.LoadSceneAsync(scene, new LoadSceneParameters(LoadSceneMode.Single));
        // Five fixed-length frames give the async load, and the handlers it triggers, time to run
        // before the SceneChanger is fetched.
        Run(5);
        return SceneChanger.Get();
    }

    protected static void Run(int frames)
    {
        for (int i = 0; i < frames; i++)
        {
            Engine.Frame(Program.FrameTime);
        }
    }

    protected static bool Loaded(string name) => SceneManager.GetSceneByName(name).IsValid();

    protected static T Find<T>() where T : Object => Object.FindObjectOfType<T>();
}
