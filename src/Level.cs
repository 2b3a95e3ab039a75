/*
 * Describes one additively loaded scene by name and section, with loaded and played flags and
 * helpers that act on the scene's root objects. Because each new Level adds itself to
 * SceneChanger.levels, SceneChanger can match already-open scenes by name. activeObjects holds
 * root active states recorded when SceneChanger loads a level inactive, and SetActiveOriginal
 * restores them by root index.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.Events;
using System.Collections.Generic;

[System.Serializable]
public class Level
{
    [HideInInspector]
    public Scene scene;
    public TypeLevelSection section = TypeLevelSection.Game;
    public string name;
    [HideInInspector]
    public bool isWasPlayed = false;
    [HideInInspector]
    public bool isLoaded = false;
    private bool isGameLevel = false;
    [HideInInspector]
    public List<bool> activeObjects = new List<bool>(10);
    public UnityEvent isRestared;

    public Level(string name = "", TypeLevelSection levelSection = TypeLevelSection.MainMenu)
    {
        this.name = name;
        this.section = levelSection;
        // Each new Level registers itself in the static list and replaces an earlier one of the same
        // name, such as those of another SceneChanger instance's field initializers.
        SceneChanger.levels.RemoveAll(level => level.name == name);
        SceneChanger.levels.Add(this);
    }

    public void SetActiveOriginal()
    {
        GameObject[] list = scene.GetRootGameObjects();

        // The loop count comes from activeObjects, so list[i] throws if the scene now has fewer
        // roots than were recorded.
        for (int i = 0; i < activeObjects.Count; i++)
        {
            list[i].SetActive(activeObjects[i]);
        }

        // RestartScene reloads only levels marked as played, so this flag gates the next restart.
        isWasPlayed = true;
    }

    public void SetActive(bool value)
    {
        GameObject[] list = scene.GetRootGameObjects();

        foreach (var item in list)
        {
            item.SetActive(value);
        }
    }

    /// <summary>
    /// An empty name matches every root object; with findInChilds every root is searched, and a
    /// named child is found by a direct path below the root.
    /// </summary>
    public T GetComponent<T>(string nameGameObject = "", bool findInChilds = false)
    {
        T component = default;
        Transform gameObjectT = null;
        GameObject[] list = scene.GetRootGameObjects();

        foreach (var item in list)
        {
            if (nameGameObject == "" || item.name == nameGameObject || findInChilds)
            {
                component = nameGameObject == "" || item.name == nameGameObject ? item.GetComponent<T>() : default;
                // Casting to UnityEngine.Object makes Unity's null check apply, so missing or
                // destroyed components count as not found.
                if (component as Object != null)
                {
                    return component;
                }

                if (findInChilds && nameGameObject != "")
                {
                    gameObjectT = item.transform.Find(nameGameObject);

                    if (gameObjectT != null)
                    {
                        // A child found by path ends the search even if it lacks T, and the result
                        // is then null.
                        component = gameObjectT.GetComponent<T>();
                        return component;
                    }
                }

                if (findInChilds && nameGameObject == "")
                {
                    component = item.GetComponentInChildren<T>();
                    if (component as Object != null)
                    {
                        return component;
                    }
                }
            }
        }
        
        // When nothing matches, the result is the last value tried, which is either default or a
        // component that failed the null check.
        return component;
    }

    private void changeIfLoadedLevel_()
    {
        if (SceneManager.GetActiveScene().name == name)
        {
            return;
        }
    }
}
