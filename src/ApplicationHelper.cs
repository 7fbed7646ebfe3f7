/*
 * Wraps Unity's SceneManager for loading, unloading and activating scenes by name or index, and
 * reads the app version as a number. The load methods skip scenes that are already loaded and can
 * first start an unload of the active scene. Several methods return null instead of an
 * AsyncOperation when nothing is started, so callers must check for null.
 */
using UnityEngine;

using UnityEngine.SceneManagement;

public static class ApplicationHelper
{
    public static void LoadScene(string sceneName, bool additive = false, bool unloadCurrentScene = false)
    {
        // Returns quietly if the named scene is already loaded, so a repeated call never loads a
        // second copy.
        if(SceneManager.GetSceneByName(sceneName).isLoaded)
        {
            return;
        }

        if(unloadCurrentScene)
        {
            // The unload is only started, not awaited, and its AsyncOperation is dropped, so the
            // new load begins while the old scene is still unloading.
            UnloadCurrentSceneAsync();
        }

        LoadSceneMode loadSceneMode = additive ? LoadSceneMode.Additive : LoadSceneMode.Single;

        SceneManager.LoadScene(sceneName, loadSceneMode);
    }
    /// <summary>
    /// Loads a scene asynchronously. Return an async operation which can be used to check for loading completion or progress.
    /// </summary>
    public static AsyncOperation LoadSceneAsync(string sceneName, bool additive = false, bool unloadCurrentScene = false)
    {
        if(SceneManager.GetSceneByName(sceneName).isLoaded)
        {
            // Null signals that nothing was started, so callers polling progress must check for
            // it.
            return null;
        }

        if(unloadCurrentScene)
        {
            UnloadCurrentSceneAsync();
        }

        LoadSceneMode loadSceneMode = additive ? LoadSceneMode.Additive : LoadSceneMode.Single;

        return SceneManager.LoadSceneAsync(sceneName, loadSceneMode);
    }

    public static bool IsSceneCurrent(string sceneName)
    {
        return (GetActiveSceneName() == sceneName);
    }

    public static string GetActiveSceneName()
    {
        return SceneManager.GetActiveScene().name;
    }

    public static void SetActiveScene(Scene scene)
    {
        SceneManager.SetActiveScene(scene);
    }

    public static void SetActiveScene(string sceneName)
    {
        SetActiveScene(SceneManager.GetSceneByName(sceneName));
    }

    public static AsyncOperation UnloadSceneAsync(string sceneName)
    {
        if(!SceneManager.GetSceneByName(sceneName).isLoaded)
        {
            return null;
        }
        return SceneManager.UnloadSceneAsync(sceneName);
    }

    /// <summary>
    /// Unloads the current scene asynchronously.
    /// </summary>
    public static AsyncOperation UnloadCurrentSceneAsync()
    {
        return SceneManager.UnloadSceneAsync(SceneManager.GetActiveScene());
    }

    /// <summary>
    /// Set the scene at the provided index (ordered by index in the editor) to be the active one.
    /// </summary>
    public static void SetActiveSceneAtIndex(int index)
    {
        // Out-of-range indexes are ignored, such as 3 when sceneCount is 3.
        if(index < 0 || SceneManager.sceneCount <= index)
        {
            return;
        }

        SetActiveScene(SceneManager.GetSceneAt(index));
    }

    public static void SetActiveSceneFirstWhoseNameIsNot(string sceneNameNotToActivate)
    {
        // Walks the loaded scenes in SceneManager order and activates the first one whose name
        // differs. If every loaded scene has that name, the active scene stays as it is.
        for(int i = 0; i < SceneManager.sceneCount; ++i)
        {
            Scene scene = SceneManager.GetSceneAt(i);

            if(scene.name != sceneNameNotToActivate)
            {
                SetActiveScene(scene);
                break;
            }
        }
    }

    public static string CurrentSceneName { get { return SceneManager.GetActiveScene().name; } }

    public static int GetAppVersionAsInt()
    {
        // Strips the dots and parses the rest, so "1.2.3" becomes "123" and then 123. A version
        // holding anything but digits and dots makes Convert.ToInt32 throw FormatException.
        return System.Convert.ToInt32(Application.version.Replace(".", System.String.Empty));
    }
}
