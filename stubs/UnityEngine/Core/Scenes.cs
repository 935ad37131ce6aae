// Stand-in for Unity's UnityEngine.SceneManagement (Unity is not on this machine): scenes are plain layouts that the engine stand-in builds.
using UnityEngine.Headless;

namespace UnityEngine.SceneManagement;

public enum LoadSceneMode { Single = 0, Additive = 1 }

public struct Scene
{
    internal Scene(string name) => this.name = name;
    public string name { get; }
}

public static class SceneManager
{
    internal static Scene s_Active;
    public static Scene GetActiveScene() => s_Active;
    public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Engine.LoadScene(sceneName, null);
    public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single)
    {
        var op = new AsyncOperation();
        return Engine.LoadScene(sceneName, op) ? op : null;
    }
}
