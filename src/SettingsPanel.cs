/*
 * Binds the settings widgets to ConfigCenter. Awake loads each stored value into its slider,
 * button set or name field, then registers a listener that writes every change straight back. The
 * reset dialog restores defaults while keeping the user name and language, refreshes the widgets
 * and saves. OnDestroy saves, and when the language differs from the one seen at Awake, it asks
 * the multi-language controller to reload.
 */
using UnityEngine;
using NovelData;
using uLUUI;
using UnityEngine.UI;

public class SettingsPanel : MonoBehaviour {
    [SerializeField] Slider autoPlay;
    [SerializeField] Slider messageSpeed;
    [SerializeField] Slider windowOpacity;
    [SerializeField] Slider voiceVolume;
    [SerializeField] Slider bgmVolume;
    [SerializeField] Slider seVolume;
    [SerializeField] uLUUIButtonSet movieEnable;
    [SerializeField] uLUUIButtonSet pushEnable;
    [SerializeField] uLUUIButtonCOMMSet commentEnable;
    [SerializeField] InputField name;
    [SerializeField] AudioClip seConfirmation;

    /// <summary>
    /// Language at Awake, compared in OnDestroy to decide whether a reload is needed.
    /// </summary>
    string languageOnAwake;

    void Awake() {
        // Each value is set before its listener is added, so loading doesn't write the stored
        // value back.
        autoPlay.value = ConfigCenter.Instance.GetFloatField( ConfigCenter.AutoPlaySpeed );
        autoPlay.onValueChanged.AddListener( f => { ConfigCenter.Instance.SetFloatField( ConfigCenter.AutoPlaySpeed, f ); } );
        messageSpeed.value = ConfigCenter.Instance.GetFloatField( ConfigCenter.MessageSpeed );
        messageSpeed.onValueChanged.AddListener( f => { ConfigCenter.Instance.SetFloatField( ConfigCenter.MessageSpeed , f ); } );
        windowOpacity.value = ConfigCenter.Instance.GetFloatField( ConfigCenter.WindowOpacity );
        windowOpacity.onValueChanged.AddListener( f => { ConfigCenter.Instance.SetFloatField( ConfigCenter.WindowOpacity , f ); } );
        voiceVolume.value = ConfigCenter.Instance.GetFloatField( ConfigCenter.VoiceVolume );
        voiceVolume.onValueChanged.AddListener( f => { ConfigCenter.Instance.SetFloatField( ConfigCenter.VoiceVolume , f ); } );
        bgmVolume.value = ConfigCenter.Instance.GetFloatField( ConfigCenter.BGMVolume );
        bgmVolume.onValueChanged.AddListener( f => { ConfigCenter.Instance.SetFloatField( ConfigCenter.BGMVolume , f ); } );
        seVolume.value = ConfigCenter.Instance.GetFloatField( ConfigCenter.SEVolume );
        seVolume.onValueChanged.AddListener( f => { ConfigCenter.Instance.SetFloatField( ConfigCenter.SEVolume, f ); } );
        // Button sets hold 1 for on and 0 for off, and b == 1 maps back, so any other value saves
        // false.
        commentEnable.Value = ConfigCenter.Instance.GetBoolField( ConfigCenter.CommentEnable ) ? 1 : 0;
        commentEnable.OnUserValueChanged = b => { ConfigCenter.Instance.SetBoolField( ConfigCenter.CommentEnable, b == 1 ); };
        movieEnable.Value = ConfigCenter.Instance.GetBoolField( ConfigCenter.MovieEnable ) ? 1 : 0;
        movieEnable.OnUserValueChanged = b =>  { ConfigCenter.Instance.SetBoolField( ConfigCenter.MovieEnable, b == 1 ); };
        pushEnable.Value = ConfigCenter.Instance.GetBoolField( ConfigCenter.PushEnable ) ? 1 : 0;
        pushEnable.OnUserValueChanged = b => { ConfigCenter.Instance.SetBoolField( ConfigCenter.PushEnable, b == 1 ); };
        // The name field is optional on this panel.
        if( name != null ) {
            name.text = ConfigCenter.Instance.GetStringField( ConfigCenter.UserName );
            name.onEndEdit.AddListener( str => {
                // An emptied field is refilled with the saved name, so the user name can't be
                // cleared from here.
                if( string.IsNullOrEmpty( str ) ) {
                    name.text = ConfigCenter.Instance.GetStringField( ConfigCenter.UserName );
                } else {
                    ConfigCenter.Instance.SetStringField( ConfigCenter.UserName, str );
                }
            } );
        }
        languageOnAwake = LULocalization.GetLanguage();
    }

    public void OnResetButton() {
        new uLUUIDialogBuilder()
            .SetBody( LULocalization.Get("setting_reset") )
            .AddButton( LULocalization.Get("OK") , () => {
                // Name and language are read before ResetSettings and written back after it, so a
                // reset keeps them.
                string username = ConfigCenter.Instance.GetStringField( ConfigCenter.UserName );
                string lang = ConfigCenter.Instance.GetStringField( ConfigCenter.Language );
                ConfigCenter.Instance.ResetSettings();
                ConfigCenter.Instance.SetStringField( ConfigCenter.UserName, username );
                ConfigCenter.Instance.SetStringField( ConfigCenter.Language, lang );
                // Assigning slider values fires the listeners from Awake, which write the same
                // defaults again before the save below.
                autoPlay.value = ConfigCenter.Instance.GetFloatField( ConfigCenter.AutoPlaySpeed );
                messageSpeed.value = ConfigCenter.Instance.GetFloatField( ConfigCenter.MessageSpeed );
                windowOpacity.value = ConfigCenter.Instance.GetFloatField( ConfigCenter.WindowOpacity );
                voiceVolume.value = ConfigCenter.Instance.GetFloatField( ConfigCenter.VoiceVolume );
                bgmVolume.value = ConfigCenter.Instance.GetFloatField( ConfigCenter.BGMVolume );
                seVolume.value = ConfigCenter.Instance.GetFloatField( ConfigCenter.SEVolume );
                commentEnable.Value = ConfigCenter.Instance.GetBoolField( ConfigCenter.CommentEnable ) ? 1 : 0;
                movieEnable.Value = ConfigCenter.Instance.GetBoolField( ConfigCenter.MovieEnable ) ? 1 : 0;
                pushEnable.Value = ConfigCenter.Instance.GetBoolField( ConfigCenter.PushEnable ) ? 1 : 0;
                ConfigCenter.Instance.SaveSettings();
                return true;
            } )
            .AddCancelButton( LULocalization.Get("Cancel") )
            .SetHorizontalButtonStyle()
            .Build();
    }

    public void OnLauguageChangeButton() {
        var builder = new uLUUIDialogBuilder().SetBody( "Select your language" );
        foreach(var lang in LULocalization.SupportedLangs ) {
            // Each button's closure captures its own language entry through this local.
            var l = lang;
            // Each supported language is an XML element whose "show" child supplies the button
            // label.
            builder.AddButton( l.Element( "show" ).Value, () => {
                LULocalization.SetLanguage( this.gameObject, l );
                return true;
            } );
        }
        builder.Build();
    }

    /// <summary>
    /// Saving here persists the listeners' changes when the panel goes away.
    /// </summary>
    void OnDestroy() {
        ConfigCenter.Instance.SaveSettings();

        // The reload happens only when a controller instance exists and the language actually
        // changed.
        if( MultiLanguageNovelController.Instance != null && languageOnAwake != LULocalization.GetLanguage() ) {
            MultiLanguageNovelController.Instance.ChangeLanguageAndReload();
        }
    }
}
