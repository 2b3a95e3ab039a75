/*
 * Manages the game's scenes additively around a scene named by nameSceneChanger. Each Level field
 * registers itself in the static levels list. When the changer was loaded on demand through
 * LoadMe, Start first adopts scenes that are already open; it then loads either the menu group or
 * the game group. Every load and unload adds its AsyncOperation to asyncOperations and removes it
 * when done, so the list acts as a busy counter. LoadMe and Get start no load while it is
 * non-empty, and InvokeEventAsync_ raises the loaded events once it empties.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;

public class SceneChanger : MonoBehaviour
{
    /// <summary>
    /// LoadMe, Get and loadFirstScene all find the changer's own scene by this name.
    /// </summary>
    public static string nameSceneChanger = "FirstScene";
    /// <summary>
    /// Each initializer runs the Level constructor, which puts this Level in the static list in
    /// place of any entry with the same name.
    /// </summary>
    public Level sceneMainMenu = new Level("MainMenuScreenN", TypeLevelSection.MainMenu);
    public Level sceneSettings = new Level("SettingsSceneN", TypeLevelSection.MainMenu);
    public Level scenePause = new Level("PauseSceneN", TypeLevelSection.MainMenu);
    public Level sceneWin = new Level("SceneWinN", TypeLevelSection.MainMenu);
    public Level sceneCredits = new Level("SceneCreditsN", TypeLevelSection.MainMenu);
    public Level sceneGameOver = new Level("SceneLostN", TypeLevelSection.MainMenu);
    public Level sceneGameProcessInterface = new Level("GameProcessInterface", TypeLevelSection.MainMenu);
    public Level sceneGuideBook = new Level("SceneGuideBook", TypeLevelSection.MainMenu);
    public Level sceneLevel = new Level("TestScene", TypeLevelSection.Game);
    public TypeLevelSection levelSectionLoadFirst;
    public static UnityEvent OnULevelsLoaded = new UnityEvent();
    public static event Action OnLevelsLoaded;
    public static UnityEvent<SceneChanger> OnSceneChangerLoaded = new UnityEvent<SceneChanger>();
    public static List<Level> levels = new List<Level>(10);
    /// <summary>
    /// Levels this class has loaded or adopted; UnloadAllScenes_ and SetActiveScenes act on exactly
    /// these.
    /// </summary>
    public static List<Level> levelsLoaded = new List<Level>(10);
    public static List<AsyncOperation> asyncOperations = new List<AsyncOperation>(10);
    /// <summary>
    /// Additive mode makes each load add a scene alongside the open ones instead of replacing them.
    /// </summary>
    public static LoadSceneParameters loadSceneParameters = new LoadSceneParameters(LoadSceneMode.Additive);
    /// <summary>
    /// The scene that was active when LoadMe started loading; SetAllLevelsLoaded adopts it as
    /// sceneLevel.
    /// </summary>
    private static Scene sceneFromLoaded;
    /// <summary>
    /// LoadMe clears this flag when the changer scene has to be loaded from another scene. That
    /// makes Start adopt open scenes and makes UnloadAllScenes_ keep them, and Start then sets the
    /// flag back to true.
    /// </summary>
    private static bool isNeedRestart_ = true;
    UnloadSceneOptions unloadSceneOptions_ = UnloadSceneOptions.None;

    private void Start()
    {
        Application.targetFrameRate = 60;
        // This call must come before the switch, because it can change levelSectionLoadFirst to
        // the section of an open scene.
        SetAllLevelsLoaded();

        switch (levelSectionLoadFirst)
        {
            case TypeLevelSection.MainMenu:
                LoadMainMenu();
                break;
            case TypeLevelSection.Game:
                LoadGame();
                break;
            default:
                break;
        }

        // Later LoadMainMenu or LoadGame calls unload the current scenes again.
        isNeedRestart_ = true;
    }

    public static void LoadMe(MonoBehaviour mb)
    {
        // For example, if a game scene is opened on its own, the changer scene is not valid and
        // nothing is pending. The flag is then cleared, the game scene is stored and the changer
        // scene is loaded.
        Scene sceneChanger = SceneManager.GetSceneByName(nameSceneChanger);

        if (sceneChanger.IsValid())
        {
            return;
        }

        if (asyncOperations.Count <= 0)
        {
            isNeedRestart_ = false; // если сцена выгружена то не надо перезагружать другие сцены
            sceneFromLoaded = SceneManager.GetActiveScene();
            // The coroutine runs on the caller's MonoBehaviour, so it stops if that object is
            // disabled or destroyed before the load ends.
            mb.StartCoroutine(loadFirstScene());
        }
    }

    /// <summary>
    /// Если объект не был найден и объекты загрузки сцен < 0 загружает первую сцену если передан mono behaviour
    /// </summary>
    public static SceneChanger Get(MonoBehaviour mb = null)
    {
        SceneChanger sceneChanger = null;
        Scene sceneNeed = SceneManager.GetSceneByName(nameSceneChanger);

        // Returns the SceneChanger on the first root object of its scene that has one; scenes are
        // not searched below their roots.
        if (sceneNeed.IsValid())
        {
            GameObject[] list = SceneManager.GetSceneByName(nameSceneChanger).GetRootGameObjects();

            foreach (var item in list)
            {
                sceneChanger = item.GetComponent<SceneChanger>();

                if (sceneChanger != null)
                {
                    return sceneChanger;
                }
            }
        }
        else
        {
            if (mb != null)
            {
                // Unlike LoadMe, this path leaves isNeedRestart_ and sceneFromLoaded as they are,
                // and it still returns null. The instance arrives later through
                // OnSceneChangerLoaded.
                if (asyncOperations.Count <= 0)
                {
                    mb.StartCoroutine(loadFirstScene());
                }
            }
        }

        return null;
    }

    private static IEnumerator loadFirstScene()
    {
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(nameSceneChanger, loadSceneParameters);
        asyncOperations.Add(asyncLoad);
        
        while (!asyncLoad.isDone)
        {
            yield return null;
        }
        asyncOperations.Remove(asyncLoad);
        // Get is called without a MonoBehaviour, so it only searches and never starts another
        // load.
        OnSceneChangerLoaded.Invoke(Get());
    }
    
    public IEnumerator RestartSceneAsync(Level level)
    {
        // The name is kept before unloading, because the scene is reloaded by name and the old
        // Scene value refers to the unloaded scene.
        string name = level.scene.name;
        AsyncOperation asyncUnload = SceneManager.UnloadSceneAsync(level.scene, unloadSceneOptions_);
        asyncOperations.Add(asyncUnload);

        while (!asyncUnload.isDone)
        {
            yield return null;
        }

        // isLoaded stays true throughout the restart, so load coroutines running at the same time
        // treat the level as loaded.
        levelsLoaded.Remove(level);
        asyncOperations.Remove(asyncUnload);
        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(name, loadSceneParameters);
        asyncOperations.Add(asyncLoad);

        while (!asyncLoad.isDone)
        {
            yield return null;
        }
        
        asyncOperations.Remove(asyncLoad);
        level.scene = SceneManager.GetSceneByName(name);
        levelsLoaded.Add(level);
        // Listeners run while the reloaded scene is still active, and then all of its root objects
        // are switched off.
        level.isRestared.Invoke();
        level.SetActive(false);
    }

    private void SetAllLevelsLoaded()
    {
        // Adoption happens only on the first Start after LoadMe; otherwise nothing is marked as
        // loaded here.
        if (isNeedRestart_)
        {
            return;
        }
        // The scene that triggered LoadMe becomes sceneLevel, so the game group reuses it instead
        // of loading the default game scene.
        if (sceneFromLoaded.IsValid())
        {
            sceneLevel.scene = sceneFromLoaded;
            sceneLevel.name = sceneFromLoaded.name;
        }

        Scene scene;
        // Each registered Level whose scene is open is marked loaded. The last match in list order
        // decides levelSectionLoadFirst. For example, opening only a game scene matches sceneLevel
        // with section Game, so Start calls LoadGame, which skips sceneLevel and loads the four
        // interface scenes.
        foreach (var item in levels)
        {
            scene = SceneManager.GetSceneByName(item.name);

            if (scene.IsValid())
            {
                item.scene = scene;
                item.isLoaded = true;
                levelsLoaded.Add(item);
                levelSectionLoadFirst = item.section;
            }
        }
    }

    public void LoadMainMenu()
    {
        // The unloads are started but not awaited. A level still being unloaded is still flagged
        // as loaded, so its load coroutine waits for pending operations and then loads it again.
        UnloadAllScenes_();
        StartCoroutine(LoadSceneAsync_(sceneMainMenu));
        StartCoroutine(LoadSceneAsync_(sceneSettings));
        StartCoroutine(LoadSceneAsync_(sceneCredits));
        StartCoroutine(LoadSceneAsync_(sceneGuideBook));
        
        // Each StartCoroutine call runs to its first yield, so the loads that start at once are
        // already in asyncOperations when this coroutine first checks the list.
        StartCoroutine(InvokeEventAsync_());
    }

    public void LoadGame()
    {
        UnloadAllScenes_();
        StartCoroutine(LoadSceneAsync_(sceneLevel));
        StartCoroutine(LoadSceneAsync_(scenePause));
        StartCoroutine(LoadSceneAsync_(sceneWin));
        StartCoroutine(LoadSceneAsync_(sceneGameOver));
        StartCoroutine(LoadSceneAsync_(sceneGameProcessInterface));
            
        StartCoroutine(InvokeEventAsync_());
    }

    public void SetActiveScenes(bool active)
    {
        foreach (var item in levelsLoaded)
        {
            item.SetActive(active);
        }
    }

    public void RestartScene(Level level)
    {
        if (level.isWasPlayed)
        {
            StartCoroutine(RestartSceneAsync(level));
            level.isWasPlayed = false;
        }
    }

    public static void MoveGameObjectToScene(GameObject gameObject, Level level)
    {
        // level.scene must hold a loaded scene, so the level needs to have been loaded or adopted
        // first.
        SceneManager.MoveGameObjectToScene(gameObject, level.scene);
    }

    public static T GetComponent<T>(Level level, string nameGameObject = "")
    {
        T component = default;
        GameObject[] list = level.scene.GetRootGameObjects();

        foreach (var item in list)
        {
            // Searches root objects only; an empty name matches every root, and the first
            // component that passes Unity's null check is returned.
            if (nameGameObject == "" || item.name == nameGameObject)
            {
                component = item.GetComponent<T>();
                if (component as UnityEngine.Object != null)
                {
                    return component;
                }
            }
        }

        return component;
    }

    static IEnumerator LoadSceneAsync_(Level level, string name, bool inactive = false)
    {
        // This overload returns at once for a loaded level, without waiting for pending operations
        // as the other overload does.
        if (level.isLoaded)
        {
            yield break;
        }

        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(name, loadSceneParameters);
        asyncOperations.Add(asyncLoad);
        
        while (!asyncLoad.isDone)
        {
            yield return null;
        }
        
        asyncOperations.Remove(asyncLoad);
        level.scene = SceneManager.GetSceneByName(name);
        levelsLoaded.Add(level);
        level.isLoaded = true;
        // The level takes the name of the scene actually loaded, which keeps later lookups by name
        // consistent.
        level.name = level.scene.name;

        // Each root's activeSelf is recorded in root order before the root is deactivated, which
        // is what SetActiveOriginal later restores.
        if (inactive)
        {
            foreach (var item in level.scene.GetRootGameObjects())
            {
                level.activeObjects.Add(item.activeSelf);
                item.SetActive(false);
            }
        }
    }

    static IEnumerator LoadSceneAsync_(Level level, bool inactive = false)
    {
        // A level with an empty name only logs an error and is not loaded.
        if (level.name == "")
        {
            Debug.LogError("Load Scene without name");
            yield break;
        }
        
        // If the level may be mid-unload, this waits until nothing is pending; the second check
        // below then decides whether to load it again.
        if (level.isLoaded)
        {
            while (asyncOperations.Count > 0)
            {
                yield return null;
            }
        }

        if (level.isLoaded)
        {
            yield break;
        }

        AsyncOperation asyncLoad = SceneManager.LoadSceneAsync(level.name, loadSceneParameters);
        asyncOperations.Add(asyncLoad);
        while (!asyncLoad.isDone)
        {
            yield return null;
        }
        asyncOperations.Remove(asyncLoad);
        level.scene = SceneManager.GetSceneByName(level.name);
        levelsLoaded.Add(level);
        level.isLoaded = true;
        
        if (inactive)
        {
            foreach (var item in level.scene.GetRootGameObjects())
            {
                level.activeObjects.Add(item.activeSelf);
                item.SetActive(false);
            }
        }
    }

    IEnumerator UnloadSceneAsync_(Level level)
    {
        // Levels not flagged as loaded are skipped.
        if (!level.isLoaded)
        {
            yield break;
        }

        AsyncOperation asyncUnload = SceneManager.UnloadSceneAsync(level.scene, unloadSceneOptions_);
        asyncOperations.Add(asyncUnload);

        while (!asyncUnload.isDone)
        {
            yield return null;
        }

        asyncOperations.Remove(asyncUnload);
        levelsLoaded.Remove(level);
        // isLoaded is cleared only after the unload has finished, which is the moment a waiting
        // load overload rechecks it.
        level.isLoaded = false;
    }

    private IEnumerator InvokeEventAsync_()
    {
        // Waits for every pending operation, including ones started elsewhere, and then raises the
        // C# event and the UnityEvent once.
        while(asyncOperations.Count > 0)
        {
            yield return null;
        }
        OnLevelsLoaded?.Invoke();
        OnULevelsLoaded?.Invoke();
    }

    private void UnloadAllScenes_()
    {
        // When isNeedRestart_ is false, scenes that were open and adopted are kept instead of
        // unloaded.
        if (!isNeedRestart_)
        {
            return;
        }

        // Each coroutine runs to its first yield inside StartCoroutine, and levelsLoaded changes
        // only after its unload reports done.
        foreach (var item in levelsLoaded)
        {
            StartCoroutine(UnloadSceneAsync_(item));
        }
    }
}
