using System;
using System.Collections.Generic;
using UnityEngine;

namespace NovelData;

/// <summary>
/// Keeps the user id and the non-consumable items (the "registered" marker among them) in
/// PlayerPrefs: loaded on creation, saved when the application pauses or quits.
/// </summary>
public class SaveManager : MonoBehaviour {
    public string User_ID;
    public List<string> nonConsumableItems;

    static SaveManager instance;

    public static SaveManager Instance {
        get {
            if( instance == null ) {
                instance = new GameObject( "SaveManager" ).AddComponent<SaveManager>();
                DontDestroyOnLoad( instance );
            }
            return instance;
        }
    }

    void Awake() {
        User_ID = PlayerPrefs.GetString( "User_ID", Guid.NewGuid().ToString() );
        nonConsumableItems = new List<string>( PlayerPrefs.GetString( "nonConsumableItems", "" ).Split( ',', StringSplitOptions.RemoveEmptyEntries ) );
    }

    void OnApplicationPause( bool paused ) {
        if( paused ) {
            Save();
        }
    }

    void OnApplicationQuit() { Save(); }

    void Save() {
        PlayerPrefs.SetString( "User_ID", User_ID );
        PlayerPrefs.SetString( "nonConsumableItems", string.Join( ",", nonConsumableItems ) );
        PlayerPrefs.Save();
    }
}
