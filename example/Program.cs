// The start: does the engine's and the title scene's part for the opening, against the server
// stand-in, and prints what the opening left under the sprite parent.
using System;
using System.IO;
using LanmeTia.Json;
using NovelData;
using Server;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The title scene's objects as the scene holds them; the Button's onClick calls ClickSkip.
/// </summary>
public class TitleScene {
    /// <summary>
    /// Handed to the opening as its spriteParent; Main prints the tree under it after the run.
    /// </summary>
    public readonly GameObject spriteParent = new GameObject( "SpriteParent", typeof( RectTransform ) );
    /// <summary>
    /// Handed to the opening as titleComponentWidget; its CanvasGroup alpha starts at 0, so it
    /// begins hidden.
    /// </summary>
    public readonly GameObject widget = new GameObject( "TitleComponentWidget", typeof( RectTransform ) );
    public readonly Button button;

    public TitleScene( string script ) {
        widget.AddComponent<CanvasGroup>().alpha = 0f;
        GameObject imagePrefab = new GameObject( "TextureElement", typeof( RectTransform ) );
        imagePrefab.AddComponent<Image>();
        GameObject widthFitPrefab = new GameObject( "WidthFitElement", typeof( RectTransform ) );
        widthFitPrefab.AddComponent<Image>();
        widthFitPrefab.GetComponent<RectTransform>().sizeDelta = new Vector2( 1136, 640 );
        GameObject opening = new GameObject( "OpeningAnimation", typeof( RectTransform ) );
        // The object stays inactive while its components and fields are set. As in Unity, Awake
        // and later messages then wait for the reactivation at the end and find every field
        // already filled.
        opening.SetActive( false );
        button = opening.AddComponent<Button>();
        OpeningAnimation animation = opening.AddComponent<OpeningAnimation>();
        button.onClick.AddListener( animation.ClickSkip );
        // Fields are set by name through reflection, private ones too, as a scene file would fill
        // them.
        Host.SetField( animation, "imagePrefab", imagePrefab );
        Host.SetField( animation, "widthFitPrefab", widthFitPrefab );
        Host.SetField( animation, "openingXML", new TextAsset( script ) );
        Host.SetField( animation, "spriteParent", spriteParent );
        Host.SetField( animation, "titleComponentWidget", widget );
        opening.SetActive( true );
    }

    /// <summary>
    /// Runs frames until the Button is no longer interactable, pressing skip at frame skipAt;
    /// gives the frames run, or -1 when the opening stalls.
    /// </summary>
    public int Run( int skipAt = -1, int maxFrames = 10000 ) {
        // The Button's interactable flag is checked before each frame. A Button that is off at the
        // start gives 0, and one that turns off during the fourth frame gives 4.
        for( int frame = 0; frame < maxFrames; ++frame ) {
            if( !button.interactable ) {
                return frame;
            }
            // The skip press comes before that frame's update. The default of -1 never matches, so
            // no press is made.
            if( frame == skipAt ) {
                button.onClick.Invoke();
            }
            Host.Frame();
        }
        return -1;
    }
}

public static class Program {
    public static int Main( string[] args ) {
        // IndexOf gives -1 when the flag is absent and 0 when the flag comes first with no script
        // path before it.
        int skip = Array.IndexOf( args, "--skip-at" );
        // For example, "a.xml --skip-at 5" reads a.xml and skips at frame 5. "--skip-at 5" alone,
        // or no arguments, uses the opening resource.
        string script = args.Length > 0 && skip != 0 ? File.ReadAllText( args[0] ) : Resources.Load<TextAsset>( "opening" ).text;
        NovelServer server = new NovelServer( NovelConstants.Instance.APIBaseUrl, NovelConstants.Instance.Version,
            new PurchaseItem { product_id = "chapter2", item_type = "persistent", body = "Chapter 2" } );
        TitleScene scene = new TitleScene( script );
        int frames = scene.Run( skip < 0 ? -1 : int.Parse( args[skip + 1] ) );
        Console.WriteLine( frames < 0 ? "Stalled: the opening did not finish." : "Finished after " + frames + " frames." );
        Print( scene.spriteParent.transform, "" );
        Application.Quit();
        server.Stop();
        // The exit code is 1 for a stall and 0 when the opening finished.
        return frames < 0 ? 1 : 0;
    }

    /// <summary>
    /// Writes the tree depth-first, indenting each level two more spaces.
    /// </summary>
    static void Print( Transform parent, string indent ) {
        foreach( Transform child in parent ) {
            RectTransform rect = (RectTransform)child;
            // Uses the CanvasGroup's alpha where there is one, else the Graphic color's alpha, the
            // same choice TweenAlpha makes.
            float alpha = child.GetComponent<CanvasGroup>()?.alpha ?? child.GetComponent<Graphic>().color.a;
            Console.WriteLine( $"{indent}{child.gameObject.name}: position {rect.anchoredPosition.x},{rect.anchoredPosition.y} scale {child.localScale.x},{child.localScale.y} alpha {alpha} size {rect.sizeDelta.x}x{rect.sizeDelta.y}" );
            Print( child, indent + "  " );
        }
    }
}
