// Stand-in for Unity's value types, animation curves and Mathf.
using System;

namespace UnityEngine;

public struct Vector2 {
    public float x, y;

    public Vector2( float x, float y ) { this.x = x; this.y = y; }

    public static implicit operator Vector3( Vector2 v ) { return new Vector3( v.x, v.y ); }
}

public struct Vector3 {
    public float x, y, z;

    public Vector3( float x, float y, float z = 0f ) { this.x = x; this.y = y; this.z = z; }

    public static implicit operator Vector2( Vector3 v ) { return new Vector2( v.x, v.y ); }
    public static Vector3 operator +( Vector3 a, Vector3 b ) { return new Vector3( a.x + b.x, a.y + b.y, a.z + b.z ); }
    public static Vector3 operator *( Vector3 a, float f ) { return new Vector3( a.x * f, a.y * f, a.z * f ); }
}

public struct Color {
    public float r, g, b, a;

    public Color( float r, float g, float b, float a ) { this.r = r; this.g = g; this.b = b; this.a = a; }
}

public struct Rect {
    public float width, height;

    /// <summary>
    /// Unlike Unity's Rect, which also keeps x and y, this stub drops them and stores only width
    /// and height.
    /// </summary>
    public Rect( float x, float y, float width, float height ) { this.width = width; this.height = height; }
}

public struct Keyframe {
    public float time, value, inTangent, outTangent;

    public Keyframe( float time, float value ) { this.time = time; this.value = value; }
}

public class AnimationCurve {
    readonly Keyframe[] keys;

    public AnimationCurve( params Keyframe[] keys ) { this.keys = keys; }

    public static AnimationCurve Linear( float timeStart, float valueStart, float timeEnd, float valueEnd ) {
        float slope = ( valueEnd - valueStart ) / ( timeEnd - timeStart );
        return new AnimationCurve( new Keyframe( timeStart, valueStart ) { outTangent = slope }, new Keyframe( timeEnd, valueEnd ) { inTangent = slope } );
    }

    /// <summary>
    /// Hermite interpolation on the out and in tangents of the two keys around time; clamped to
    /// the first and last key.
    /// </summary>
    public float Evaluate( float time ) {
        int i = Array.FindIndex( keys, k => k.time >= time );
        if( i <= 0 ) {
            return i == 0 ? keys[0].value : keys[keys.Length - 1].value;
        }
        Keyframe k0 = keys[i - 1], k1 = keys[i];
        float span = k1.time - k0.time;
        float t = ( time - k0.time ) / span, t2 = t * t, t3 = t2 * t;
        return ( 2 * t3 - 3 * t2 + 1 ) * k0.value + ( t3 - 2 * t2 + t ) * span * k0.outTangent
            + ( -2 * t3 + 3 * t2 ) * k1.value + ( t3 - t2 ) * span * k1.inTangent;
    }
}

public static class Mathf {
    public static int Max( int a, int b ) { return Math.Max( a, b ); }
}
