// Stand-in for the grid navigation add-on's map, written for this project from the calls that the
// game's scripts make (LevelGenerator, SpaceBattleLevelGenerator, GameController, Unit,
// EnemyController, UnitSpawner). It is a small working replacement: it holds the nodes that the
// level generators create, links each to its grid neighbours, finds shortest walkable paths and
// shows or hides the nodes.
using System.Collections.Generic;
using UnityEngine;

public class MapNav : MonoBehaviour
{
    /// <summary>Scale the generators give each node.</summary>
    public float tileSize = 1f;
    /// <summary>Distance between neighbouring nodes; a node's grid place is its local position over this.</summary>
    public float tileSpacing = 1f;
    /// <summary>Layer the generators put the nodes on.</summary>
    public int tilesLayer;
    /// <summary>
    /// The node objects by index; the generators fill it (LevelGenerator a 64 by 64 grid, so
    /// index x * 64 + z). Cells without a node stay null.
    /// </summary>
    public GameObject[] nodesCache = new GameObject[64 * 64];

    /// <summary>The node at index idx, or null where there is none (or idx is off the map).</summary>
    public TileNode this[int idx]
    {
        get
        {
            if (nodesCache == null || idx < 0 || idx >= nodesCache.Length)
            {
                return null;
            }
            GameObject go = nodesCache[idx];
            if (go == null)
            {
                return null;
            }
            TileNode node = go.GetComponent<TileNode>();
            return node == null ? null : node;
        }
    }

    /// <summary>Number of places in nodesCache.</summary>
    public int Length
    {
        get { return nodesCache == null ? 0 : nodesCache.Length; }
    }

    /// <summary>
    /// Links every node to the nodes beside it on the grid (left, right, front, back), found by
    /// their places on the grid. Walls are linked too, since doors turn them into floor and back;
    /// whether a node can be entered is decided when a path or a move range is looked for.
    /// Unlinked nodes stay out.
    /// </summary>
    public void LinkNodes()
    {
        var byCell = new Dictionary<long, TileNode>();
        var nodes = new List<TileNode>();
        for (int i = 0; i < Length; i++)
        {
            TileNode node = this[i];
            if (node == null || node.IsUnlinked)
            {
                continue;
            }
            if (node.mapnav == null)
            {
                node.mapnav = this;
            }
            nodes.Add(node);
            byCell[Cell(node.GridX, node.GridY)] = node;
        }

        for (int i = 0; i < nodes.Count; i++)
        {
            TileNode node = nodes[i];
            int x = node.GridX;
            int y = node.GridY;
            var neighbours = new List<TileNode>(4);
            AddIfThere(byCell, x + 1, y, neighbours);
            AddIfThere(byCell, x - 1, y, neighbours);
            AddIfThere(byCell, x, y + 1, neighbours);
            AddIfThere(byCell, x, y - 1, neighbours);
            node.SetLinks(neighbours);
            if (node.units == null)
            {
                node.units = new List<NaviUnit>();
            }
        }
    }

    /// <summary>Destroys the nodes that were unlinked and empties their places in nodesCache.</summary>
    public void DeleteAllUnlinkedNodes()
    {
        for (int i = 0; i < Length; i++)
        {
            TileNode node = this[i];
            if (node != null && node.IsUnlinked)
            {
                nodesCache[i] = null;
                Destroy(node.gameObject);
            }
        }
    }

    /// <summary>A shortest path for a unit on the ground (level Normal); see the three-argument form.</summary>
    public TileNode[] GetPath(TileNode start, TileNode end)
    {
        return GetPath(start, end, TileNode.TileType.Normal);
    }

    /// <summary>
    /// A shortest path along the links from start to end, both included, for a unit of the given
    /// level: every node after start must be one that level can stand on, and the nodes between
    /// must have no unit of that level on them (start and end may: the mover and its target).
    /// Null when there is no such path; just start when start is end.
    /// </summary>
    public TileNode[] GetPath(TileNode start, TileNode end, TileNode.TileType level)
    {
        return FindPath(start, end, level, true);
    }

    /// <summary>GetPath, with blockByUnits false letting the path cross the nodes units stand on.</summary>
    internal TileNode[] FindPath(TileNode start, TileNode end, TileNode.TileType level, bool blockByUnits)
    {
        if (start == null || end == null || start.IsUnlinked || end.IsUnlinked)
        {
            return null;
        }
        if (start == end)
        {
            return new TileNode[] { start };
        }
        if (!TileNode.IsWalkable(end.tileTypeMask, level))
        {
            return null;
        }

        var cameFrom = new Dictionary<TileNode, TileNode>();
        var queue = new Queue<TileNode>();
        cameFrom[start] = null;
        queue.Enqueue(start);
        bool found = false;
        while (queue.Count > 0 && !found)
        {
            TileNode cur = queue.Dequeue();
            List<TileNode> links = cur.Links;
            for (int i = 0; i < links.Count; i++)
            {
                TileNode n = links[i];
                if (n == null || n.IsUnlinked || cameFrom.ContainsKey(n))
                {
                    continue;
                }
                if (n == end)
                {
                    cameFrom[n] = cur;
                    found = true;
                    break;
                }
                if (!TileNode.IsWalkable(n.tileTypeMask, level) || (blockByUnits && n.GetUnitInLevel(level) != null))
                {
                    continue;
                }
                cameFrom[n] = cur;
                queue.Enqueue(n);
            }
        }
        if (!found)
        {
            return null;
        }

        var path = new List<TileNode>();
        for (TileNode n = end; !ReferenceEquals(n, null); n = cameFrom[n])
        {
            path.Add(n);
        }
        path.Reverse();
        return path.ToArray();
    }

    /// <summary>Shows or hides every node on the map.</summary>
    public void ShowAllTileNodes(bool show)
    {
        for (int i = 0; i < Length; i++)
        {
            TileNode node = this[i];
            if (node != null)
            {
                node.SetVisible(show);
            }
        }
    }

    static long Cell(int x, int y)
    {
        return ((long)x << 32) ^ (uint)y;
    }

    static void AddIfThere(Dictionary<long, TileNode> byCell, int x, int y, List<TileNode> into)
    {
        TileNode n;
        if (byCell.TryGetValue(Cell(x, y), out n))
        {
            into.Add(n);
        }
    }
}
