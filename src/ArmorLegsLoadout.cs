/*
 * Subclass with no members of its own, so it behaves exactly like ArmorLoadout.
 */
using UnityEngine;

public class ArmorLegsLoadout : ArmorLoadout {
}
