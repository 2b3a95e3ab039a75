/*
 * These tests check how SceneChanger loads and unloads groups of scenes, and how a Level hides,
 * restores, restarts and searches its scene. Each test opens either TestScene or the scene
 * changer's own scene, advances a few frames and reads the per-scene load counts that World
 * records in loads_. Private members of SceneChanger and King are reached by reflection.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SectionTests : World
{
    [Fact]
    public void OpeningTheLevelAdoptsItAndLoadsTheGameSection()
    {
        // Every load of TestScene adds a second LoadFirstScene; the counts below require the scene
        // changer and each game scene to still be loaded only once.
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            if (scene.name == "TestScene")
            {
                new GameObject("LoadFirstSceneAgain").AddComponent<LoadFirstScene>();
            }
        };
        SceneChanger handedOver = null;
        bool readyWhenRaised = false;
        int raised = 0;
        SceneChanger.OnSceneChangerLoaded.AddListener(changer => handedOver = changer);
        // Records whether, at the moment OnLevelsLoaded is raised, no async loads remain and every
        // game scene is loaded.
        SceneChanger.OnLevelsLoaded += () => readyWhenRaised = SceneChanger.asyncOperations.Count == 0 && Array.TrueForAll(GameScenes, Loaded);
        SceneChanger.OnULevelsLoaded.AddListener(() => raised++);
        // The reference is not kept; Assert.Single below checks that the opened TestScene appears
        // once in levelsLoaded.
        new Level("TestScene", TypeLevelSection.Game);

        SceneChanger changer = Open("TestScene");

        Assert.NotNull(changer);
        Assert.Same(changer, handedOver);
        Assert.Equal(1, loads_[SceneChanger.nameSceneChanger]);
        Assert.All(GameScenes, name => Assert.Equal(1, loads_[name]));
        Assert.True(changer.sceneLevel.isLoaded);
        Assert.Equal(SceneManager.GetSceneByName("TestScene"), changer.sceneLevel.scene);
        Assert.Single(SceneChanger.levelsLoaded, level => level.name == "TestScene");
        Assert.True(readyWhenRaised);
        Assert.Equal(1, raised);
    }

    [Fact]
    public void SwitchingSectionsUnloadsOneAndLoadsTheOther()
    {
        // Opening the changer's scene loads the menu section, and each switch gets three frames to
        // finish unloading and loading.
        SceneChanger changer = Open(SceneChanger.nameSceneChanger);
        Assert.All(MenuScenes, name => Assert.True(Loaded(name)));

        changer.LoadGame();
        Run(3);
        Assert.All(MenuScenes, name => Assert.False(Loaded(name)));
        Assert.All(GameScenes, name => Assert.True(Loaded(name)));

        changer.LoadMainMenu();
        Run(3);
        Assert.All(MenuScenes, name => Assert.True(Loaded(name)));
        Assert.All(GameScenes, name => Assert.False(Loaded(name)));
    }

    [Fact]
    public void ALevelWithoutNameIsReportedAndNotLoaded()
    {
        SceneChanger changer = Open(SceneChanger.nameSceneChanger);
        changer.LoadGame();
        Run(3);
        // Blanking the credits scene's name makes the next menu load report an error and skip that
        // scene, while the other menu scenes still load.
        changer.sceneCredits.name = "";
        StringWriter errors = new StringWriter();
        // Console.Error is redirected so the error text can be checked.
        Console.SetError(errors);

        changer.LoadMainMenu();
        Run(3);

        Assert.Contains("Load Scene without name", errors.ToString());
        Assert.False(Loaded("SceneCreditsN"));
        // The single count is the credits load from opening the changer; the blank-named load
        // added none.
        Assert.Equal(1, loads_["SceneCreditsN"]);
        Assert.True(Loaded("MainMenuScreenN"));
    }

    [Fact]
    public void RestartingReloadsOnlyAPlayedLevelAndLeavesItHidden()
    {
        SceneChanger changer = Open("TestScene");
        Level level = changer.sceneLevel;
        int restarted = 0;
        level.isRestared.AddListener(() => restarted++);

        // Before SetActiveOriginal marks the level as played, a restart reloads nothing.
        changer.RestartScene(level);
        Run(3);
        Assert.Equal(1, loads_["TestScene"]);

        level.SetActiveOriginal();
        // Two restarts in the same frame produce one reload and one isRestared event.
        changer.RestartScene(level);
        changer.RestartScene(level);
        Run(3);

        Assert.Equal(2, loads_["TestScene"]);
        Assert.Equal(1, restarted);
        Assert.True(level.scene.IsValid());
        Assert.NotEmpty(level.scene.GetRootGameObjects());
        Assert.All(level.scene.GetRootGameObjects(), root => Assert.False(root.activeSelf));
        // Reads the private static OnKingDeath delegate so each CameraFollowerStopper still
        // subscribed can be checked to belong to the reloaded scene's roots.
        Delegate deaths = (Delegate)typeof(King).GetField("OnKingDeath", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        foreach (CameraFollowerStopper stopper in deaths.GetInvocationList().Select(handler => handler.Target).OfType<CameraFollowerStopper>())
        {
            Assert.Contains(stopper.gameObject, level.scene.GetRootGameObjects());
        }
    }

    [Fact]
    public void LevelsShowHideAndFindTheirObjects()
    {
        SceneChanger changer = Open("TestScene");
        Level level = changer.sceneLevel;

        level.SetActive(false);
        Assert.All(level.scene.GetRootGameObjects(), root => Assert.False(root.activeSelf));
        changer.SetActiveScenes(true);
        Assert.All(level.scene.GetRootGameObjects(), root => Assert.True(root.activeSelf));

        Assert.NotNull(level.GetComponent<PlayerInput>("Pile"));
        // King is found only when the third argument is true, and an empty name with true still
        // finds the DustEffects component.
        Assert.Null(level.GetComponent<King>("King"));
        Assert.NotNull(level.GetComponent<King>("King", true));
        Assert.Same(Find<King>().transform, level.GetComponent<Transform>("King", true));
        Assert.NotNull(level.GetComponent<DustEffects>("", true));
        // The static lookup finds ZoneFinish by name and returns null for a name that does not
        // match it.
        Assert.NotNull(SceneChanger.GetComponent<ZoneFinish>(level, "ZoneFinish"));
        Assert.Null(SceneChanger.GetComponent<ZoneFinish>(level, "Game"));

        GameObject moved = new GameObject("Moved");
        SceneChanger.MoveGameObjectToScene(moved, changer.scenePause);
        Assert.Contains(moved, changer.scenePause.scene.GetRootGameObjects());
    }

    [Fact]
    public void SetActiveOriginalRestoresTheFlagsSavedByAnInactiveLoad()
    {
        SceneChanger changer = Open(SceneChanger.nameSceneChanger);
        // Every scene loaded from here on gets an active Shown root and an inactive Hidden root,
        // in that order, which the index checks below rely on.
        SceneManager.sceneLoaded += (scene, mode) =>
        {
            new GameObject("Shown");
            new GameObject("Hidden").SetActive(false);
        };
        Level level = new Level("Hidden level");
        MethodInfo load = typeof(SceneChanger).GetMethod("LoadSceneAsync_", BindingFlags.NonPublic | BindingFlags.Static, new[] { typeof(Level), typeof(bool) });

        // Runs the private LoadSceneAsync_ with true as a coroutine; two frames later every root
        // is inactive.
        changer.StartCoroutine((IEnumerator)load.Invoke(null, new object[] { level, true }));
        Run(2);
        GameObject[] roots = level.scene.GetRootGameObjects();
        Assert.All(roots, root => Assert.False(root.activeSelf));

        // SetActiveOriginal brings back each root's own flag rather than activating them all:
        // Shown returns, Hidden stays off, and the level is marked as played.
        level.SetActiveOriginal();
        Assert.True(roots[0].activeSelf);
        Assert.False(roots[1].activeSelf);
        Assert.True(level.isWasPlayed);
    }
}
