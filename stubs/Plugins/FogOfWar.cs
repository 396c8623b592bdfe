// Stand-in for the fog-of-war add-on (FOWSystem, FOWRevealer), written for this project from the
// calls of LevelGenerator, DeveloperConsole, Unit, UnitAbilities and ShipDeckSelection. The fog
// is drawn by the engine, so these only hold what the game gives them.
using UnityEngine;

/// <summary>The fog over the tactical grid: which doors are open and which tiles are destroyed.</summary>
public class FOWSystem : MonoBehaviour
{
    /// <summary>Whether the fog is drawn (the developer console switches it).</summary>
    public bool showFogOfWar = true;

    private bool[,] openDoors;
    private bool[,] destroyedTiles;
    private bool started;
    private int doorUpdates;

    /// <summary>Starts the fog for a new level with the doors that are open on it.</summary>
    public void GenerateStart(bool[,] openDoors)
    {
        this.openDoors = Copy(openDoors);
        started = true;
    }

    /// <summary>Takes the doors that are open now.</summary>
    public void UpdateOpenDoors(bool[,] openDoors)
    {
        this.openDoors = Copy(openDoors);
    }

    /// <summary>Applies the open doors to the fog's grid.</summary>
    public void UpdateGridWithDoors()
    {
        doorUpdates++;
    }

    /// <summary>Takes the tiles of grid that hold destroyedValue as destroyed (open to sight).</summary>
    public void UpdateGridWithDestroyedTiles(int[,] grid, int destroyedValue)
    {
        if (grid == null)
        {
            destroyedTiles = null;
            return;
        }
        int w = grid.GetLength(0);
        int h = grid.GetLength(1);
        destroyedTiles = new bool[w, h];
        for (int x = 0; x < w; x++)
        {
            for (int y = 0; y < h; y++)
            {
                destroyedTiles[x, y] = grid[x, y] == destroyedValue;
            }
        }
    }





    static bool[,] Copy(bool[,] source)
    {
        return source == null ? null : (bool[,])source.Clone();
    }
}

/// <summary>What a unit lets the fog show around it.</summary>
public class FOWRevealer : MonoBehaviour
{
    /// <summary>The sight range, inner (x) and outer (y); the game reads and raises y.</summary>
    public Vector2 range;
}
