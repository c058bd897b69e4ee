/*
 * Builds a SettingsPanel with its sliders, off/on button sets and name field, then checks that it
 * shows stored ConfigCenter values, saves changes to PlayerPrefs.json on close, resets through a
 * dialog, and reloads the level on a language change where a novel controller exists.
 */
using System.IO;
using NovelData;
using uLUUI;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class SettingsTests : SceneTest {
    // The panel as the scene holds it; each button set has an off and an on button.
    static SettingsPanel Panel() {
        GameObject panel = new GameObject( "SettingsPanel", typeof( RectTransform ) );
        // The object stays inactive while the components are added and wired, so the panel's Awake
        // and OnEnable run only when it is activated with its fields set.
        panel.SetActive( false );
        SettingsPanel settings = panel.AddComponent<SettingsPanel>();
        foreach( string field in new[] { "autoPlay", "messageSpeed", "windowOpacity", "voiceVolume", "bgmVolume", "seVolume" } ) {
            Host.SetField( settings, field, Child( panel, field ).AddComponent<Slider>() );
        }
        foreach( string field in new[] { "movieEnable", "pushEnable", "commentEnable" } ) {
            GameObject set = Child( panel, field );
            Child( set, "Off" ).AddComponent<Button>();
            Child( set, "On" ).AddComponent<Button>();
            Host.SetField( settings, field, field == "commentEnable" ? set.AddComponent<uLUUIButtonCOMMSet>() : set.AddComponent<uLUUIButtonSet>() );
        }
        Host.SetField( settings, "name", Child( panel, "name" ).AddComponent<InputField>() );
        panel.SetActive( true );
        return settings;
    }

    static T Control<T>( string name ) { return GameObject.Find( name ).GetComponent<T>(); }

    static void Close( SettingsPanel panel ) {
        // Destroy takes effect at the end of the frame, so frames run before the saved file is
        // read.
        Object.Destroy( panel.gameObject );
        Host.Frame();
        Host.Frame();
    }

    [Fact]
    public void ThePanelShowsStoredValuesWritesChangesAndSavesWhenClosed() {
        ConfigCenter.Instance.SetFloatField( ConfigCenter.AutoPlaySpeed, 0.8f );
        ConfigCenter.Instance.SetBoolField( ConfigCenter.PushEnable, false );
        SettingsPanel panel = Panel();
        Assert.Equal( 0.8f, Control<Slider>( "autoPlay" ).value );
        // pushEnable stored as false shows as Value 0, the off button.
        Assert.Equal( 0, Control<uLUUIButtonSet>( "pushEnable" ).Value );

        Control<Slider>( "messageSpeed" ).value = 0.25f;
        // Find returns the first Off it meets; the saved MovieEnable False below shows that it
        // belongs to the movie set.
        GameObject.Find( "Off" ).GetComponent<Button>().onClick.Invoke();
        InputField name = Control<InputField>( "name" );
        name.onEndEdit.Invoke( "Ren" );
        // An empty name is refused, and the previous Ren stays.
        name.onEndEdit.Invoke( "" );
        Assert.Equal( "Ren", name.text );
        Close( panel );
        string saved = File.ReadAllText( Path.Combine( Application.persistentDataPath, "PlayerPrefs.json" ) );
        // Values are saved as strings, with a bool written as False.
        foreach( string pair in new[] { "\"MessageSpeed\":\"0.25\"", "\"MovieEnable\":\"False\"", "\"UserName\":\"Ren\"" } ) {
            Assert.Contains( pair, saved );
        }
    }

    [Fact]
    public void ResetThroughTheDialogKeepsNameAndLanguageAndRestoresTheRest() {
        ConfigCenter.Instance.SetStringField( ConfigCenter.UserName, "Aki" );
        ConfigCenter.Instance.SetStringField( ConfigCenter.Language, "ja" );
        ConfigCenter.Instance.SetFloatField( ConfigCenter.SEVolume, 0.1f );
        ConfigCenter.Instance.SetBoolField( ConfigCenter.CommentEnable, false );
        Panel().OnResetButton();

        Assert.Equal( LULocalization.Get( "setting_reset" ), DialogBody() );
        // This dialog's button carries the localized OK label.
        Press( LULocalization.Get( "OK" ) );
        Assert.Equal( 1f, Control<Slider>( "seVolume" ).value );
        Assert.Equal( 1, Control<uLUUIButtonSet>( "commentEnable" ).Value );
        Assert.Equal( "Aki", ConfigCenter.Instance.GetStringField( ConfigCenter.UserName ) );
        Assert.Equal( "ja", LULocalization.GetLanguage() );
    }

    [Fact]
    public void ALanguageChangeReloadsTheLevelOnlyWhereANovelRuns() {
        // Scenery is gone after a pass only if the level was reloaded.
        new GameObject( "Scenery" );
        foreach( string language in new[] { "日本語", "English" } ) {
            SettingsPanel panel = Panel();
            panel.OnLauguageChangeButton();
            Press( language );
            Close( panel );
            Assert.Equal( language == "English", GameObject.Find( "Scenery" ) == null );
            // The first pass ran without a novel controller, so Scenery survives it; the
            // controller added here makes the English pass reload the level.
            new GameObject( "Novel" ).AddComponent<MultiLanguageNovelController>();
        }
        Assert.Equal( "en", LULocalization.GetLanguage() );
    }
}
