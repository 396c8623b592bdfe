/*
 * Adds no members to ArmorLoadout; it exists only as a separate type.
 */
using UnityEngine;

public class ArmorHeadLoadout : ArmorLoadout
{
}
