// Stand-in for the grid navigation add-on's unit, the base of the game's Unit, written for this
// project from the calls that the game's scripts make (Unit, GameController, EnemyController,
// UnitSpawner, SaveManager). It is a small working replacement: a unit stands on a node, walks a
// shortest path to another node over frames when told to, and reports when it has arrived.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class NaviUnit : MonoBehaviour
{
    /// <summary>Called with the unit and an event code: 1 when a walk has ended (2 is the game's own, after an attack).</summary>
    public delegate void UnitEventDelegate(NaviUnit unit, int eventCode);

    public MapNav mapnav;
    /// <summary>The node the unit stands on (during a walk: the node it walks to).</summary>
    public TileNode node;
    /// <summary>The unit's level: Normal on the ground, Air for flyers.</summary>
    public TileNode.TileType tileLevel = TileNode.TileType.Normal;
    /// <summary>True from a MoveTo that starts a walk until the walk ends.</summary>
    public bool isMoving;
    public UnitEventDelegate onUnitEvent;

    // World units a second along the path.
    private float moveSpeed = 4f;
    // Each MoveTo starts a new walk; an older walk that sees another number stops.
    private int walkNumber;
    // Whether a walk is under way (isMoving is written by the game as well).
    private bool walking;

    public virtual void Start()
    {
        if (mapnav == null && node != null)
        {
            mapnav = node.mapnav;
        }
    }

    /// <summary>Nothing here: the walk runs as a coroutine, so it goes on whatever a subclass's Update does.</summary>
    public virtual void Update()
    {
    }

    /// <summary>Keeps the callback that the unit's events go to.</summary>
    public virtual void Init(UnitEventDelegate callback)
    {
        onUnitEvent = callback;
    }

    /// <summary>Called when a walk has ended, before the unit event.</summary>
    protected virtual void OnMovementStopped()
    {
    }

    /// <summary>Called when a MoveTo could not start only because other units stand in the way or on the goal.</summary>
    protected virtual void OnMovementDelayed()
    {
    }

    /// <summary>
    /// Whether this unit could stand on node: it exists, is in the grid and is of a kind the
    /// unit's level can stand on; with andLevelIsOpen also no other unit of that level is on it.
    /// </summary>
    public bool CanStandOn(TileNode node, bool andLevelIsOpen)
    {
        if (node == null || node.IsUnlinked)
        {
            return false;
        }
        if (!TileNode.IsWalkable(node.tileTypeMask, tileLevel))
        {
            return false;
        }
        if (andLevelIsOpen)
        {
            NaviUnit other = node.GetUnitInLevel(tileLevel);
            if (other != null && other != this)
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Starts a walk to targetNode along a shortest path (MapNav.GetPath at the unit's level)
    /// and takes its length in steps from moves. Returns false, and changes nothing, when the
    /// unit is walking, the target is where it stands or cannot be stood on, no path leads there,
    /// or the path is longer than moves; when only other units block the way or hold the target,
    /// OnMovementDelayed is called as well. On a start the unit moves from its node's occupants
    /// to the target's at once, node becomes the target and isMoving is set; the walk itself
    /// runs over the following frames (see Walk).
    /// </summary>
    public bool MoveTo(TileNode targetNode, ref int moves)
    {
        if (walking && isMoving)
        {
            return false;
        }
        if (targetNode == null || node == null || targetNode == node || !CanStandOn(targetNode, false))
        {
            return false;
        }
        MapNav map = mapnav != null ? mapnav : node.mapnav;
        if (map == null)
        {
            return false;
        }
        TileNode[] path = CanStandOn(targetNode, true) ? map.GetPath(node, targetNode, tileLevel) : null;
        if (path == null || path.Length < 2)
        {
            if (map.FindPath(node, targetNode, tileLevel, false) != null)
            {
                OnMovementDelayed();
            }
            return false;
        }
        int cost = path.Length - 1;
        if (cost > moves)
        {
            return false;
        }

        moves -= cost;
        if (node.units != null)
        {
            node.units.Remove(this);
        }
        if (targetNode.units == null)
        {
            targetNode.units = new List<NaviUnit>();
        }
        if (!targetNode.units.Contains(this))
        {
            targetNode.units.Add(this);
        }
        node = targetNode;
        isMoving = true;
        walking = true;
        walkNumber++;
        StartCoroutine(Walk(path, walkNumber));
        return true;
    }

    /// <summary>
    /// Places a copy of unitFab on node: the copy (Instantiate of the prefab object) stands at
    /// the node's position, knows the map and the node, and is one of the node's occupants, in
    /// the place of the prefab if the caller had put the prefab there to hold the node.
    /// </summary>
    public static NaviUnit SpawnUnit(GameObject unitFab, MapNav map, TileNode node)
    {
        if (unitFab == null || node == null)
        {
            return null;
        }
        GameObject go = Instantiate(unitFab, node.transform.position, unitFab.transform.rotation);
        NaviUnit unit = go.GetComponent<NaviUnit>();
        if (unit == null)
        {
            return null;
        }
        unit.mapnav = map != null ? map : node.mapnav;
        unit.node = node;
        unit.isMoving = false;

        if (node.units == null)
        {
            node.units = new List<NaviUnit>();
        }
        NaviUnit fabUnit = unitFab.GetComponent<NaviUnit>();
        int reserved = fabUnit == null ? -1 : node.units.IndexOf(fabUnit);
        if (reserved >= 0)
        {
            node.units[reserved] = unit;
        }
        else if (!node.units.Contains(unit))
        {
            node.units.Add(unit);
        }
        return unit;
    }

    /// <summary>
    /// Of the nodes beside the unit's node that it could stand on, the one farthest from
    /// fromPosition (where a push comes from); null when there is none.
    /// </summary>
    public TileNode GetFarthestAdjacentNode(Vector3 fromPosition)
    {
        if (node == null)
        {
            return null;
        }
        TileNode best = null;
        float bestDistance = -1f;
        List<TileNode> links = node.Links;
        for (int i = 0; i < links.Count; i++)
        {
            TileNode n = links[i];
            if (n == null || !CanStandOn(n, false))
            {
                continue;
            }
            float d = (n.transform.position - fromPosition).sqrMagnitude;
            if (d > bestDistance)
            {
                bestDistance = d;
                best = n;
            }
        }
        return best;
    }

    /// <summary>
    /// Takes the unit out of play: a walk stops, the unit leaves its node's occupants (the node
    /// is free for others) and its object is deactivated.
    /// </summary>
    public void MakeUnitInactive()
    {
        walkNumber++;
        walking = false;
        isMoving = false;
        if (node != null && node.units != null)
        {
            node.units.Remove(this);
        }
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The walk: from the next frame on, moves the unit through the path's nodes at moveSpeed
    /// world units a second of game time, keeping its height above them and facing the way it
    /// goes. At the end it stands on the last node, isMoving is cleared, OnMovementStopped runs
    /// and the unit event is raised with code 1. A later MoveTo or MakeUnitInactive ends it.
    /// </summary>
    IEnumerator Walk(TileNode[] path, int number)
    {
        yield return null;

        float height = transform.position.y - path[0].transform.position.y;
        int next = 0;
        while (next < path.Length)
        {
            if (number != walkNumber)
            {
                yield break;
            }
            float budget = moveSpeed * Time.deltaTime;
            Vector3 pos = transform.position;
            while (next < path.Length && budget > 0f)
            {
                TileNode step = path[next];
                if (step == null)
                {
                    next++;
                    continue;
                }
                Vector3 goal = step.transform.position + new Vector3(0f, height, 0f);
                Vector3 way = goal - pos;
                float distance = way.magnitude;
                if (distance <= budget)
                {
                    pos = goal;
                    budget -= distance;
                    next++;
                }
                else
                {
                    pos = pos + way * (budget / distance);
                    budget = 0f;
                }
                Vector3 flat = new Vector3(way.x, 0f, way.z);
                if (flat.sqrMagnitude > 1e-8f)
                {
                    transform.rotation = Quaternion.LookRotation(flat);
                }
            }
            transform.position = pos;
            if (next < path.Length)
            {
                yield return null;
            }
        }

        if (number != walkNumber)
        {
            yield break;
        }
        walking = false;
        isMoving = false;
        OnMovementStopped();
        if (onUnitEvent != null)
        {
            onUnitEvent(this, 1);
        }
    }
}
