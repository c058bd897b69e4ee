// The host's part of the Unity engine stand-in: frames, pause and quit, serialized fields.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class Host {
    const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    /// <summary>
    /// Update on every enabled behaviour of an active object, then one step of each coroutine
    /// that ran before the frame, then the pending destroys.
    /// </summary>
    public static void Frame() {
        List<MonoBehaviour> live = Behaviours();
        var steps = live.SelectMany( b => b.routines.ToList(), ( b, r ) => ( b, r ) ).ToList();
        live.FindAll( b => b.enabled ).ForEach( b => Send( b, "Update" ) );
        foreach( var ( behaviour, routine ) in steps ) {
            if( behaviour.routines.Contains( routine ) && !routine.MoveNext() ) {
                behaviour.routines.Remove( routine );
            }
        }
        Object.DestroyPending();
    }

    public static void Pause( bool paused ) { Broadcast( "OnApplicationPause", paused ); }

    public static void SetField( object target, string field, object value ) {
        target.GetType().GetField( field, Members ).SetValue( target, value );
    }

    internal static void Broadcast( string message, params object[] args ) {
        Behaviours().ForEach( b => Send( b, message, args ) );
    }

    static List<MonoBehaviour> Behaviours() {
        return GameObject.All( GameObject.roots ).Where( o => o.activeInHierarchy )
            .SelectMany( o => o.components.OfType<MonoBehaviour>() ).Where( b => b.awoken ).ToList();
    }

    /// <summary>
    /// Calls the message method that the most derived type declares, public or private.
    /// </summary>
    internal static void Send( MonoBehaviour target, string message, params object[] args ) {
        for( Type type = target.GetType(); type != typeof( MonoBehaviour ); type = type.BaseType ) {
            MethodInfo method = type.GetMethod( message, Members | BindingFlags.DeclaredOnly );
            if( method != null ) {
                method.Invoke( target, args );
                return;
            }
        }
    }
}
