/*
 * Adds no members; it only gives ArmorLoadout a distinct type.
 */
using UnityEngine;

public class ArmorArmsLoadout : ArmorLoadout {

}
