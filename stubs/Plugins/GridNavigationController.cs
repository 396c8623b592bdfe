// Stand-in for the grid navigation add-on's input controller, the base of the game's
// GameController, written for this project from the calls that GameController makes and the
// members it overrides. It is a small working replacement: each frame that the subclass calls
// HandleInput, the object under the pointer is found through the physics ray from the main camera,
// and a hover or a click on a node or a unit goes to the handlers that GameController overrides.
using UnityEngine;

public class TMNController : MonoBehaviour
{
    /// <summary>The grid. If nothing set it, Start takes the scene's MapNav.</summary>
    public MapNav map;

    /// <summary>The node under the pointer (for a unit under the pointer, the node it stands on); null over anything else.</summary>
    protected GameObject _hoverNodeGo;
    /// <summary>The unit last passed to OnNaviUnitClick, until OnClearNaviUnitSelection.</summary>
    protected GameObject _selectedUnitGo;

    public virtual void Start()
    {
        if (map == null)
        {
            map = FindObjectOfType<MapNav>();
        }
    }

    /// <summary>
    /// Reads the pointer once: the object that Physics.Raycast finds along
    /// Camera.main.ScreenPointToRay(Input.mousePosition), or one of its parents, that has a
    /// NaviUnit or a TileNode. OnTileNodeHover gets the node under the pointer every frame (null
    /// when there is none). On the frame a mouse button (0 or 1; the game binds select/move to
    /// the right one) goes down: a click on a unit of another tag than the selected unit's is
    /// TargetEnemyFromClick; a click on another unit first clears the selection
    /// (OnClearNaviUnitSelection with the clicked unit) and then is OnNaviUnitClick; a click on a
    /// node is OnTileNodeClick.
    /// </summary>
    protected virtual void HandleInput()
    {
        GameObject nodeGo = null;
        GameObject unitGo = null;
        FindUnderPointer(out nodeGo, out unitGo);

        OnTileNodeHover(nodeGo);

        if (!Input.GetMouseButtonDown(0) && !Input.GetMouseButtonDown(1))
        {
            return;
        }

        if (unitGo != null)
        {
            GameObject selected = _selectedUnitGo;
            if (selected != null && selected != unitGo)
            {
                if (selected.tag != unitGo.tag)
                {
                    TargetEnemyFromClick(unitGo);
                    return;
                }
                OnClearNaviUnitSelection(unitGo);
            }
            OnNaviUnitClick(unitGo);
        }
        else if (nodeGo != null)
        {
            OnTileNodeClick(nodeGo);
        }
    }

    /// <summary>
    /// A click on a node. The base does nothing more: moving the selected unit is the
    /// subclass's (GameController calls this and then NaviUnit.MoveTo itself, which would not
    /// start if a move had already begun here).
    /// </summary>
    protected virtual void OnTileNodeClick(GameObject nodeGo)
    {
    }

    /// <summary>The pointer is over nodeGo (null: over no node). Keeps it in _hoverNodeGo.</summary>
    protected virtual void OnTileNodeHover(GameObject nodeGo)
    {
        _hoverNodeGo = nodeGo;
    }

    /// <summary>A click on a unit: it becomes the selected one (_selectedUnitGo).</summary>
    public virtual void OnNaviUnitClick(GameObject unitGo)
    {
        _selectedUnitGo = unitGo;
    }

    /// <summary>The selection is dropped; clickedAnotherUnit is the unit whose click caused it, or null.</summary>
    protected virtual void OnClearNaviUnitSelection(GameObject clickedAnotherUnit)
    {
        _selectedUnitGo = null;
    }

    /// <summary>Next target for the selected unit: the subclass's.</summary>
    public virtual void CycleNextTarget()
    {
    }

    /// <summary>Previous target for the selected unit: the subclass's.</summary>
    public virtual void CyclePrevTarget()
    {
    }

    /// <summary>Puts the pad's node cursor back: the subclass's.</summary>
    public virtual void ResetDPadControls()
    {
    }

    /// <summary>A click on an opposing unit while a unit is selected: the subclass's.</summary>
    public virtual void TargetEnemyFromClick(GameObject target)
    {
    }

    void FindUnderPointer(out GameObject nodeGo, out GameObject unitGo)
    {
        nodeGo = null;
        unitGo = null;
        Camera cam = Camera.main;
        if (cam == null)
        {
            return;
        }
        RaycastHit hit;
        if (!Physics.Raycast(cam.ScreenPointToRay(Input.mousePosition), out hit))
        {
            return;
        }
        if (hit.collider == null)
        {
            return;
        }
        for (Transform t = hit.collider.transform; t != null; t = t.parent)
        {
            NaviUnit unit = t.GetComponent<NaviUnit>();
            if (unit != null)
            {
                unitGo = unit.gameObject;
                if (unit.node != null)
                {
                    nodeGo = unit.node.gameObject;
                }
                return;
            }
            TileNode node = t.GetComponent<TileNode>();
            if (node != null)
            {
                nodeGo = node.gameObject;
                return;
            }
        }
    }
}
