/*
 * Starts each animation state on the child marine skeleton at a random time from 0 to 10 seconds,
 * so guards do not animate in step.
 */
using UnityEngine;

public class GuardAnimationHandler : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {
        Animation marineAnimation = gameObject.transform.Find("SM2_Marine_Skeleton").GetComponent<Animation>();

        foreach (AnimationState state in marineAnimation)
        {
            float randomOffset = Random.Range(0.0f, 10.0f);

            state.time = randomOffset;
        }
    }
}
