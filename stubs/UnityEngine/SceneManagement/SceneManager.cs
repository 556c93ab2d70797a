// Stand-in for the engine's UnityEngine.SceneManagement namespace (imported by the game, nothing in it is used).
namespace UnityEngine.SceneManagement
{
    public static class SceneManager { }
}
