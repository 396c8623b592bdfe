/*
 * Holds five inspector-assigned lists of talent objects, one per talent group, with no behaviour
 * of its own.
 */
using UnityEngine;
using System.Collections.Generic;

public class MarineTalents : MonoBehaviour {
    public List<GameObject> meleeTalents;
    public List<GameObject> rangedTalents;
    public List<GameObject> techTalents;
    public List<GameObject> guardianTalents;
    public List<GameObject> vanguardTalents;

}
