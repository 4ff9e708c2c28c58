// Stand-in for Unity's scene manager, not Unity's code: a load waits for the end of the frame (Host.EndFrame).
namespace UnityEngine.SceneManagement;

public static class SceneManager
{
    public static void LoadScene(int sceneBuildIndex) => Host.pending = Host.scenes[sceneBuildIndex];
    public static void LoadScene(string sceneName) => Host.pending = sceneName;
}
