/*
 * Adds nothing to ArmorLoadout; it only gives the base a distinct type.
 */
using UnityEngine;

public class ArmorPackLoadout : ArmorLoadout {
}
