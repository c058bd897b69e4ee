/*
 * Keeps the player's settings as strings in PlayerPrefs, with float and bool accessors that
 * convert through the string ones. Each read falls back to the key's entry in defaults, so only
 * the listed constants can be read. ResetSettings deletes the stored values so that reads return
 * the defaults again, and SaveSettings asks PlayerPrefs to write out the changes.
 */
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace NovelData;

/// <summary>
/// The player's settings, kept in PlayerPrefs under the key constants below.
/// </summary>
public class ConfigCenter {
    public const string AutoPlaySpeed = "AutoPlaySpeed";
    public const string MessageSpeed = "MessageSpeed";
    public const string WindowOpacity = "WindowOpacity";
    public const string VoiceVolume = "VoiceVolume";
    public const string BGMVolume = "BGMVolume";
    public const string SEVolume = "SEVolume";
    public const string CommentEnable = "CommentEnable";
    public const string MovieEnable = "MovieEnable";
    public const string PushEnable = "PushEnable";
    public const string UserName = "UserName";
    public const string Language = "Language";

    /// <summary>
    /// GetStringField indexes this table before PlayerPrefs is asked, so a key missing here throws
    /// KeyNotFoundException even when a value is stored for it.
    /// </summary>
    static readonly Dictionary<string, string> defaults = new Dictionary<string, string> {
        { AutoPlaySpeed, "0.5" }, { MessageSpeed, "0.5" }, { WindowOpacity, "0.5" }, { VoiceVolume, "1" }, { BGMVolume, "1" }, { SEVolume, "1" },
        { CommentEnable, "True" }, { MovieEnable, "True" }, { PushEnable, "True" }, { UserName, "" }, { Language, "en" }
    };

    static ConfigCenter instance;

    public static ConfigCenter Instance { get { return instance ??= new ConfigCenter(); } }

    /// <summary>
    /// The invariant culture keeps the decimal point, so "0.5" reads as 0.5 under any locale.
    /// </summary>
    public float GetFloatField( string key ) { return float.Parse( GetStringField( key ), CultureInfo.InvariantCulture ); }
    public void SetFloatField( string key, float value ) { SetStringField( key, value.ToString( CultureInfo.InvariantCulture ) ); }
    public bool GetBoolField( string key ) { return bool.Parse( GetStringField( key ) ); }
    public void SetBoolField( string key, bool value ) { SetStringField( key, value.ToString() ); }
    public string GetStringField( string key ) { return PlayerPrefs.GetString( key, defaults[key] ); }
    public void SetStringField( string key, string value ) { PlayerPrefs.SetString( key, value ); }

    public void ResetSettings() {
        foreach( string key in defaults.Keys ) {
            PlayerPrefs.DeleteKey( key );
        }
    }

    public void SaveSettings() { PlayerPrefs.Save(); }
}
