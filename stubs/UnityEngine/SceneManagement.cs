// Plain stand-in of Unity's scene loading. It is not Unity: the host registers the scene builders with Runtime.AddScene.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        // The roots of every live scene object, those kept across loads too.
        public GameObject[] GetRootGameObjects() => Runtime.objects.Where(o => o.transform.parent == null).ToArray();
    }

    public static class SceneManager
    {
        // At the end of the frame, or at once between frames.
        public static void LoadScene(string sceneName) => Runtime.LoadScene(sceneName);
        public static Scene GetActiveScene() => new Scene();
    }
}
