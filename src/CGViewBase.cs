/*
 * Base component whose subclasses decide how a given sprite is displayed.
 */
using UnityEngine;

public abstract class CGViewBase : MonoBehaviour {
    public abstract void SetImage( Sprite sprite );
}
