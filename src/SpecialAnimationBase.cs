/*
 * Base component for special animations that are told when skipping starts or stops.
 */
using UnityEngine;

public abstract class SpecialAnimationBase : MonoBehaviour {
    public abstract void SetSkip( bool isSkip );
}
