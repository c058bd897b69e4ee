// Stand-in for the LanmeTia SDK's event dispatcher.
using System;
using UnityEngine;

namespace LanmeTia;

/// <summary>
/// Raises onResume when the application comes back from pause.
/// </summary>
public class LanmeTiaEventDispatcher : MonoBehaviour {
    static LanmeTiaEventDispatcher instance;
    public event EventHandler onResume;

    public static LanmeTiaEventDispatcher Instance {
        get {
            if( instance == null ) {
                instance = new GameObject( "LanmeTiaEventDispatcher" ).AddComponent<LanmeTiaEventDispatcher>();
                DontDestroyOnLoad( instance );
            }
            return instance;
        }
    }

    void OnApplicationPause( bool paused ) {
        if( !paused ) {
            onResume?.Invoke( this, EventArgs.Empty );
        }
    }
}
