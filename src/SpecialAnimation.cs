/*
 * Special animation that ignores skip requests.
 */
using UnityEngine;

public class SpecialAnimation : SpecialAnimationBase {
    public override void SetSkip( bool isSkip ) {}
}
