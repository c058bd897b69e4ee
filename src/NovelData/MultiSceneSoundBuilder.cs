/*
 * Each builder gathers its own clips, but player is static, so all builders share one object,
 * which the first Play creates. Each Play adds an AudioSource per clip and starts them together.
 */
using System.Collections.Generic;
using UnityEngine;

namespace NovelData;

/// <summary>
/// Plays clips from Resources on an object kept across scene loads.
/// </summary>
public class MultiSceneSoundBuilder {
    static GameObject player;
    readonly List<AudioClip> clips = new List<AudioClip>();

    public void AddClip( string name ) {
        clips.Add( Resources.Load<AudioClip>( name ) );
    }

    public void Play() {
        if( player == null ) {
            player = new GameObject( "MultiSceneSound" );
            Object.DontDestroyOnLoad( player );
        }
        foreach( AudioClip clip in clips ) {
            AudioSource source = player.AddComponent<AudioSource>();
            source.clip = clip;
            source.Play();
        }
    }
}
