// The shipCombat scene.
using UnityEngine;

namespace Launcher
{
    public static partial class Scenes
    {
        static void ShipCombat()
        {
        }
    }
}
