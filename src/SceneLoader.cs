/*
 * Static wrappers over Unity's SceneManager that load scenes by name, additively by default when
 * loading asynchronously, and unload a scene only if it is currently loaded.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneLoader
{
    public static bool BattleSceneIsLoading = false; 
    
    public static void LoadScene(string _sceneName)
    {
        SceneManager.LoadScene(_sceneName);
    }

    public static AsyncOperation LoadSceneAsync(string _sceneName, LoadSceneMode _mode = LoadSceneMode.Additive)
    {
        return SceneManager.LoadSceneAsync(_sceneName, _mode);
    }
    
    /// <summary>
    /// Unloads both the plain scene and the one named by appending the key. For example "Battle"
    /// with key "2" unloads "Battle" and "Battle2"; either may be absent.
    /// </summary>
    public static void UnloadScene(string _sceneName, string _sceneKey)
    {
        UnloadIfExists(_sceneName);
        UnloadIfExists(_sceneName + _sceneKey);
    }
    
    public static void UnloadScene(string _sceneName)
    {
        UnloadIfExists(_sceneName);
    }

    /// <summary>
    /// Returns null when the scene is not loaded, so callers must check before awaiting.
    /// </summary>
    private static AsyncOperation UnloadIfExists(string _sceneName)
    {
        return SceneManager.GetSceneByName(_sceneName).isLoaded
            ? SceneManager.UnloadSceneAsync(_sceneName)
            : null;
    }
}
