/*
 * Holds inspector references to a unit panel prefab and dialogue objects.
 */
using UnityEngine;

public class TacticalUnitPanel : MonoBehaviour
{
    public GameObject unitPanelPrefab;
    private GameObject unitPanel;
    public GameObject dialoguePanel, dialogueText;
}
