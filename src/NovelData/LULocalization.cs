/*
 * Gives UI text in the language the player has chosen, parsing Resources/Localization.xml once and
 * reusing the document. Get matches the language element's code attribute against the Language
 * setting, then the text element by key, and First throws if either is missing.
 */
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace NovelData;

/// <summary>
/// Resources/Localization.xml: a language element per language with its code, shown name and texts.
/// </summary>
public static class LULocalization {
    static XDocument document;

    public static IEnumerable<XElement> SupportedLangs {
        get { return ( document ??= XDocument.Parse( Resources.Load<TextAsset>( "Localization" ).text ) ).Root.Elements( "language" ); }
    }

    public static string Get( string key ) {
        XElement language = SupportedLangs.First( l => l.Attribute( "code" ).Value == GetLanguage() );
        return language.Elements( "text" ).First( t => t.Attribute( "key" ).Value == key ).Value;
    }

    public static string GetLanguage() { return ConfigCenter.Instance.GetStringField( ConfigCenter.Language ); }

    public static void SetLanguage( GameObject sender, XElement language ) {
        ConfigCenter.Instance.SetStringField( ConfigCenter.Language, language.Attribute( "code" ).Value );
    }
}
