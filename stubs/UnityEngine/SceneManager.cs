// Stand-in for Unity's scene manager: loading a scene destroys all but the kept objects and records its name.
using System.Linq;

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        public static string scene;

        public static void LoadScene(string name)
        {
            GameObject.all.Where(g => g.transform.parent is null && !g.kept).ToList().ForEach(Object.Destroy);
            scene = name;
        }
    }
}
