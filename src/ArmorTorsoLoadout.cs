/*
 * Declares no members; all behavior comes from ArmorLoadout.
 */
using UnityEngine;

public class ArmorTorsoLoadout : ArmorLoadout {
}
