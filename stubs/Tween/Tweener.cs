// Stand-in for the NGUI-style tweens TweenAlpha, TweenPosition and TweenScale, on one base class.
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Each frame the tween moves by Time.deltaTime / duration along its curve, and stops at the end.
/// </summary>
public abstract class Tweener : MonoBehaviour {
    public AnimationCurve animationCurve = AnimationCurve.Linear( 0f, 0f, 1f, 1f );
    Vector3 from, to;
    float duration, factor;

    protected abstract Vector3 value { get; set; }

    protected static T Begin<T>( GameObject go, float duration, Vector3 to ) where T : Tweener, new() {
        T tween = go.GetComponent<T>() ?? go.AddComponent<T>();
        tween.duration = duration;
        tween.factor = 0f;
        tween.from = tween.value;
        tween.to = to;
        tween.enabled = true;
        return tween;
    }

    /// <summary>
    /// Unlike NGUI's tweens, this stub has no delay, loop style or finished callback. It steps by
    /// Time.deltaTime, whereas NGUI ignores the time scale by default.
    /// </summary>
    void Update() {
        factor = System.Math.Min( 1f, factor + Time.deltaTime / duration );
        float f = animationCurve.Evaluate( factor );
        value = from * ( 1f - f ) + to * f;
        enabled = factor < 1f;
    }
}

/// <summary>
/// The CanvasGroup's alpha where the object has one, else the Graphic's (as x).
/// </summary>
public class TweenAlpha : Tweener {
    public static TweenAlpha Begin( GameObject go, float duration, float alpha ) { return Begin<TweenAlpha>( go, duration, new Vector3( alpha, 0f ) ); }

    protected override Vector3 value {
        get { return new Vector3( GetComponent<CanvasGroup>()?.alpha ?? GetComponent<Graphic>().color.a, 0f ); }
        set {
            if( GetComponent<CanvasGroup>() is CanvasGroup group ) {
                group.alpha = value.x;
            } else {
                Graphic graphic = GetComponent<Graphic>();
                graphic.color = new Color( graphic.color.r, graphic.color.g, graphic.color.b, value.x );
            }
        }
    }
}

public class TweenPosition : Tweener {
    public static TweenPosition Begin( GameObject go, float duration, Vector3 position ) { return Begin<TweenPosition>( go, duration, position ); }

    protected override Vector3 value {
        get { return GetComponent<RectTransform>().anchoredPosition; }
        set { GetComponent<RectTransform>().anchoredPosition = value; }
    }
}

public class TweenScale : Tweener {
    public static TweenScale Begin( GameObject go, float duration, Vector3 scale ) { return Begin<TweenScale>( go, duration, scale ); }

    protected override Vector3 value {
        get { return transform.localScale; }
        set { transform.localScale = value; }
    }
}
