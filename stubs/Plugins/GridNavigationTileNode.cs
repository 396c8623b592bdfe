// Stand-in for the grid navigation add-on's tile node, written for this project from the calls
// that the game's scripts make (LevelGenerator, SpaceBattleLevelGenerator, GameController, Unit,
// UnitSpawner, UnitAbilities, DoorHandler, CombineChildren, SaveManager). It is a small working
// replacement: a node knows its grid neighbours (MapNav.LinkNodes), its occupants, and whether it
// is shown as a place the selected unit can move to.
using System.Collections.Generic;
using UnityEngine;

public class TileNode : MonoBehaviour
{
    /// <summary>
    /// What a node is, used as a mask: the level generators write Normal (floor), Wall and Water
    /// (space); doors switch between Normal (open) and Wall (closed). A unit's tileLevel is one of
    /// these too: Normal for units on the ground, Air for units that fly.
    /// </summary>
    [System.Flags]
    public enum TileType
    {
        Normal = 1,
        Air = 2,
        Wall = 4,
        Water = 8,
    }

    /// <summary>Index in MapNav.nodesCache (LevelGenerator: x * 64 + z).</summary>
    public int idx;
    public MapNav mapnav;
    public TileType tileTypeMask = TileType.Normal;
    /// <summary>The units standing on this node. The game edits the list itself too.</summary>
    public List<NaviUnit> units = new List<NaviUnit>();

    // The grid neighbours that MapNav.LinkNodes found. Private, so every copy starts with its own.
    private List<TileNode> links = new List<TileNode>();
    private bool unlinked;
    private bool visible;
    private bool hovered;

    /// <summary>Whether the node is marked as a place to move to (ShowNeighbours, ShowAllTileNodes).</summary>
    public bool IsVisible
    {
        get { return visible; }
    }


    /// <summary>
    /// Marks the nodes that a unit of the given level can reach from here within radius moves,
    /// one move a step to a linked neighbour. Walls, and the nodes another unit of that level
    /// stands on when checkIfUnitInWay is set, can be neither entered nor crossed. This node
    /// itself is not marked. inclMoveMod is accepted as the callers pass it: no tile in this
    /// project costs more than one move.
    /// </summary>
    public void ShowNeighbours(int radius, TileType level, bool inclMoveMod, bool checkIfUnitInWay)
    {
        foreach (TileNode n in Reach(radius, level, checkIfUnitInWay, true))
        {
            if (n != this)
            {
                n.SetVisible(true);
            }
        }
    }

    /// <summary>
    /// Shows or hides every node within radius steps along the links, this node included,
    /// whatever they are.
    /// </summary>
    public void ShowNeighbours(int radius, bool show)
    {
        foreach (TileNode n in Reach(radius, TileType.Normal, false, false))
        {
            n.SetVisible(show);
        }
    }

    /// <summary>Holds whether the pointer is over this node.</summary>
    public void OnHover(bool hover)
    {
        hovered = hover;
    }

    /// <summary>
    /// Takes the node out of the grid: its neighbours forget it, it forgets them, and
    /// MapNav.DeleteAllUnlinkedNodes removes it.
    /// </summary>
    public void Unlink()
    {
        for (int i = 0; i < links.Count; i++)
        {
            TileNode n = links[i];
            if (!ReferenceEquals(n, null))
            {
                n.links.Remove(this);
            }
        }
        links.Clear();
        unlinked = true;
        visible = false;
    }

    /// <summary>The first unit of the given level standing on this node, or null.</summary>
    public NaviUnit GetUnitInLevel(TileType level)
    {
        if (units == null)
        {
            return null;
        }
        for (int i = 0; i < units.Count; i++)
        {
            NaviUnit u = units[i];
            if (u != null && u.tileLevel == level)
            {
                return u;
            }
        }
        return null;
    }

    /// <summary>
    /// Whether node lies within radius tiles of this one, counted along the grid's rows and
    /// columns (the same diamond as a move range).
    /// </summary>
    public bool IsInRange(TileNode node, int radius)
    {
        if (node == null)
        {
            return false;
        }
        int dx = node.GridX - GridX;
        int dy = node.GridY - GridY;
        if (dx < 0) dx = -dx;
        if (dy < 0) dy = -dy;
        return dx + dy <= radius;
    }

    // ---- used by the rest of the kit ----------------------------------------------------------

    internal bool IsUnlinked
    {
        get { return unlinked; }
    }

    internal List<TileNode> Links
    {
        get { return links; }
    }

    internal void SetLinks(List<TileNode> neighbours)
    {
        links = neighbours;
    }

    internal void SetVisible(bool show)
    {
        visible = show && !unlinked;
        if (!visible)
        {
            hovered = false;
        }
    }

    /// <summary>Column on the grid: the node's place beside its map divided by the tile spacing.</summary>
    internal int GridX
    {
        get { return Mathf.RoundToInt(LocalToMap().x / Spacing); }
    }

    /// <summary>Row on the grid (world z).</summary>
    internal int GridY
    {
        get { return Mathf.RoundToInt(LocalToMap().z / Spacing); }
    }

    float Spacing
    {
        get
        {
            if (mapnav != null && mapnav.tileSpacing > 0f)
            {
                return mapnav.tileSpacing;
            }
            return 1f;
        }
    }

    Vector3 LocalToMap()
    {
        if (mapnav != null && transform.parent == mapnav.transform)
        {
            return transform.localPosition;
        }
        if (mapnav != null)
        {
            return transform.position - mapnav.transform.position;
        }
        return transform.position;
    }

    /// <summary>Whether a node of this kind can be stood on by a unit of the given level.</summary>
    internal static bool IsWalkable(TileType mask, TileType level)
    {
        if ((mask & TileType.Wall) != 0)
        {
            return false;
        }
        TileType allowed = 0;
        if ((level & TileType.Normal) != 0) allowed |= TileType.Normal;
        if ((level & TileType.Air) != 0) allowed |= TileType.Normal | TileType.Air | TileType.Water;
        if ((level & TileType.Water) != 0) allowed |= TileType.Water;
        return (mask & allowed) != 0;
    }

    /// <summary>
    /// Breadth-first walk along the links from this node, up to radius steps. With
    /// walkableOnly, only nodes a unit of the level can stand on are entered, and with
    /// blockByUnits not the ones another unit of that level stands on.
    /// </summary>
    List<TileNode> Reach(int radius, TileType level, bool blockByUnits, bool walkableOnly)
    {
        var found = new List<TileNode>();
        if (unlinked)
        {
            return found;
        }
        var dist = new Dictionary<TileNode, int>();
        var queue = new Queue<TileNode>();
        dist[this] = 0;
        found.Add(this);
        queue.Enqueue(this);
        while (queue.Count > 0)
        {
            TileNode cur = queue.Dequeue();
            int d = dist[cur];
            if (d >= radius)
            {
                continue;
            }
            for (int i = 0; i < cur.links.Count; i++)
            {
                TileNode n = cur.links[i];
                if (n == null || n.unlinked || dist.ContainsKey(n))
                {
                    continue;
                }
                if (walkableOnly && !IsWalkable(n.tileTypeMask, level))
                {
                    continue;
                }
                if (blockByUnits && n.GetUnitInLevel(level) != null)
                {
                    continue;
                }
                dist[n] = d + 1;
                found.Add(n);
                queue.Enqueue(n);
            }
        }
        return found;
    }
}
