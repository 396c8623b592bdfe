// The shipInteriorView scene.
using UnityEngine;

namespace Launcher
{
    public static partial class Scenes
    {
        static void ShipInterior()
        {
        }
    }
}
