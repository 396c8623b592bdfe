// The scene builders: each creates the objects that the game's scripts of that scene look up,
// with their components and the fields the engine's inspector would set.
using UnityEngine.SceneManagement;

namespace Launcher
{
    public static partial class Scenes
    {
        public static void RegisterAll()
        {
        }
    }
}
