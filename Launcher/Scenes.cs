// The scene builders: each creates the objects that the game's scripts of that scene look up,
// with their components and the fields the engine's inspector would set. One file a scene.
namespace Launcher
{
    public static partial class Scenes
    {
        public static void RegisterAll()
        {
            Register("mainMenu", MainMenu);
            Register("shipInteriorView", ShipInterior);
            Register("universeView", () => { Universe(); PlanetView(); });
            Register("squareTileShipInterior", Tactical);
            Register("shipCombat", ShipCombat);
            Register("corridorShooter", CorridorShooter);
            Register("firstPersonShooter", FirstPersonShooter);
        }
    }
}
