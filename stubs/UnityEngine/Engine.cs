// Stand-in for Unity's Application, PlayerPrefs (in a file), JsonUtility, Time, Debug, Resources,
// the assets, AudioSource (no sound device) and CanvasGroup.
using System;
using System.Buffers.Binary;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine;

public static class Application {
    public static string loadedLevelName { get; private set; } = "";
    public static string persistentDataPath { get { return Path.Combine( AppContext.BaseDirectory, "PersistentData" ); } }

    /// <summary>
    /// Unlike Unity, which loads the named scene, this stub loads nothing: it queues the roots not
    /// kept by DontDestroyOnLoad for destroying and records the name.
    /// </summary>
    public static void LoadLevel( string name ) {
        GameObject.roots.FindAll( r => !r.kept ).ForEach( Object.Destroy );
        loadedLevelName = name;
    }

    /// <summary>
    /// Unity's Quit ends the player; this stub only sends OnApplicationQuit and keeps running.
    /// </summary>
    public static void Quit() { Host.Broadcast( "OnApplicationQuit" ); }
}

public static class PlayerPrefs {
    static Dictionary<string, string> values;
    static string FilePath { get { return Path.Combine( Application.persistentDataPath, "PlayerPrefs.json" ); } }

    static Dictionary<string, string> Values {
        get { return values ??= File.Exists( FilePath ) ? JsonSerializer.Deserialize<Dictionary<string, string>>( File.ReadAllText( FilePath ) ) : new Dictionary<string, string>(); }
    }

    public static string GetString( string key, string defaultValue ) { return Values.TryGetValue( key, out string value ) ? value : defaultValue; }
    public static void SetString( string key, string value ) { Values[key] = value; }
    public static void DeleteKey( string key ) { Values.Remove( key ); }

    public static void Save() {
        Directory.CreateDirectory( Application.persistentDataPath );
        File.WriteAllText( FilePath, JsonSerializer.Serialize( Values ) );
    }
}

public static class JsonUtility {
    public static T FromJson<T>( string json ) {
        return JsonSerializer.Deserialize<T>( json, new JsonSerializerOptions { IncludeFields = true } );
    }
}

public static class Time {
    public static readonly float deltaTime = 1f / 60f;
}

public static class Debug {
    public static void Log( object message ) { Console.WriteLine( message ); }
    public static void LogError( object message ) { Console.Error.WriteLine( message ); }
}

public static class Resources {
    /// <summary>
    /// Reads Resources/path.png as a Texture2D, .xml, .json or .txt as a TextAsset, .wav as an
    /// AudioClip; null when there is no such file.
    /// </summary>
    public static T Load<T>( string path ) where T : Object {
        string file = Path.Combine( AppContext.BaseDirectory, "Resources", path );
        string text = new[] { ".xml", ".json", ".txt" }.Select( e => file + e ).FirstOrDefault( File.Exists );
        Object asset = null;
        if( typeof( T ) == typeof( Texture2D ) && File.Exists( file + ".png" ) ) {
            byte[] png = File.ReadAllBytes( file + ".png" );
            asset = new Texture2D { width = BinaryPrimitives.ReadInt32BigEndian( png.AsSpan( 16 ) ), height = BinaryPrimitives.ReadInt32BigEndian( png.AsSpan( 20 ) ) };
        } else if( typeof( T ) == typeof( TextAsset ) && text != null ) {
            asset = new TextAsset( File.ReadAllText( text ) );
        } else if( typeof( T ) == typeof( AudioClip ) && File.Exists( file + ".wav" ) ) {
            asset = new AudioClip();
        }
        return (T)asset;
    }
}

public class Texture2D : Object {
    public int width, height;
}

public class Sprite : Object {
    public Rect rect;

    public static Sprite Create( Texture2D texture, Rect rect, Vector2 pivot ) { return new Sprite { rect = rect }; }
}

public class TextAsset : Object {
    public readonly string text;

    public TextAsset( string text ) { this.text = text; }
}

public class AudioClip : Object {}

public class AudioSource : Behaviour {
    public AudioClip clip;
    public bool isPlaying;

    /// <summary>
    /// Unity clears isPlaying when the clip ends; this stub leaves it true and plays no sound.
    /// </summary>
    public void Play() { isPlaying = true; }
}

public class CanvasGroup : Behaviour {
    public float alpha = 1f;
}
