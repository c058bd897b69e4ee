/*
 * Runs TitleScene over XML scripts of clusters (c) holding entries (e), then checks the objects
 * left under spriteParent and the requests the local NovelServer records; Run's result is either
 * bounded by a range or compared with zero.
 */
using System.Globalization;
using System.Linq;
using LanmeTia.Billing;
using NovelData;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class OpeningTests : SceneTest {
    static Transform At( TitleScene scene, int index ) { return scene.spriteParent.transform.GetChild( index ); }

    [Fact]
    public void PlaysTheOpeningToItsEnd() {
        // de-DE writes decimals with a comma, so parsing the opening's numbers by the current
        // culture would show up in the logo's values.
        CultureInfo.CurrentCulture = new CultureInfo( "de-DE" );
        Serve();
        TitleScene scene = new TitleScene( Resources.Load<TextAsset>( "opening" ).text );

        Assert.InRange( scene.Run(), 1, 200 );
        RectTransform logo = (RectTransform)Assert.Single( scene.spriteParent.transform );
        Assert.Equal( new[] { 256f, 128f, 120f, 1f }, new[] { logo.sizeDelta.x, logo.sizeDelta.y, logo.anchoredPosition.y, logo.localScale.x } );
        Assert.Equal( 0, logo.childCount );
        Assert.Equal( 1f, scene.widget.GetComponent<CanvasGroup>().alpha );
        Assert.True( GameObject.Find( "MultiSceneSound" ).GetComponent<AudioSource>().isPlaying );
    }

    [Fact]
    public void SkipAppliesTheClustersEndValuesAndGoesOn() {
        TitleScene scene = new TitleScene( @"<o><c type='skippable'>
<e name='image' tag='a' texture='Opening/logo' />
<e name='alpha' tag='a' duration='9' to='0.2' />
<e name='wait' time='900' />
<e name='scale' tag='a' duration='9' tox='2' toy='3' /></c><c>
<e name='wait' time='2' /></c></o>" );

        // Run(3) must finish within 1 to 20 although the first cluster holds a wait of 900 and two
        // tweens of 9.
        Assert.InRange( scene.Run( 3 ), 1, 20 );
        // 0.2 and 3 are the to-values of the alpha and scale entries, so the cut tweens end at
        // their targets.
        Assert.Equal( 0.2f, At( scene, 0 ).GetComponent<Image>().color.a );
        Assert.Equal( 3f, At( scene, 0 ).localScale.y );
    }

    [Fact]
    public void AThreadClusterRunsAlongsideTheNextWithoutEndingIt() {
        TitleScene scene = new TitleScene( @"<o><c type='thread'>
<e name='wait' time='10' />
<e name='image' tag='t' texture='Opening/shine' /></c><c>
<e name='image' tag='n' texture='Opening/logo' />
<e name='wait' time='20' /></c></o>" );

        // Only n exists here: the second cluster has made its image while the thread cluster still
        // waits its 10 before adding t.
        scene.Run( -1, 1 );
        Assert.Equal( 1, scene.spriteParent.transform.childCount );
        scene.Run( -1, 15 );
        Assert.Equal( 2, scene.spriteParent.transform.childCount );
        Assert.InRange( scene.Run(), 1, 10 );
    }

    [Fact]
    public void AddClearAndDeleteChangeTheTaggedObjects() {
        TitleScene scene = new TitleScene( @"<o><c>
<e name='image' tag='p' texture='Opening/logo' />
<e name='add' tag='p' texture='Opening/shine' />
<e name='add' tag='p' texture='Opening/shine' x='3' />
<e name='fadingobject' tag='f' color='FF0000' depth='0' />
<e name='wait' time='2' /></c><c>
<e name='clear' tag='p' />
<e name='delete' tag='f' /></c></o>" );

        scene.Run( -1, 1 );
        // The fading object sits at index 0 and p at index 1, although the fading entry comes
        // later in the cluster.
        Transform parent = At( scene, 1 );
        Assert.Equal( new Color( 1f, 0f, 0f, 1f ), At( scene, 0 ).GetComponent<Image>().color );
        Assert.Equal( 3f, ( (RectTransform)parent.GetChild( 0 ) ).anchoredPosition.x );
        Assert.Equal( 2, parent.childCount );
        // clear empties p but keeps it, and delete removes the fading object, leaving p alone
        // under spriteParent.
        scene.Run();
        Assert.Equal( 0, parent.childCount );
        Assert.Equal( parent, Assert.Single( scene.spriteParent.transform ) );
    }

    [Fact]
    public void TheCurveAttributeChangesATweensMidwayValue() {
        TitleScene scene = new TitleScene( @"<o><c>
<e name='image' tag='a' texture='Opening/shine' alpha='0' />
<e name='image' tag='b' texture='Opening/shine' alpha='0' />
<e name='alpha' tag='a' duration='1' to='1' />
<e name='alpha' tag='b' duration='1' to='1' curve='easeout' />
<e name='wait' time='99' /></c></o>" );

        // At the same point a, without a curve, reads 0.75 and b, with easeout, reads 0.5; the 3
        // is the number of decimal places compared.
        scene.Run( -1, 31 );
        Assert.Equal( 0.75f, At( scene, 0 ).GetComponent<Image>().color.a, 3 );
        Assert.Equal( 0.5f, At( scene, 1 ).GetComponent<Image>().color.a, 3 );
    }

    const string ApiScript = "<o><c type='api'><e name='iosapi' /></c><c><e name='wait' time='1' /></c></o>";

    [Fact]
    public void AFirstLaunchRegistersAndInitsBillingAndTheNextSendsNothing() {
        Serve();
        // Clearing the list makes this a first launch; after it, PlayerPrefs holds registered and
        // a second launch sends nothing.
        SaveManager.Instance.nonConsumableItems.Clear();

        Assert.InRange( new TitleScene( ApiScript ).Run(), 1, 10 );
        Assert.Equal( new[] { "register", "hardware", "purchase_list", "hardware" }, server.Received.Select( r => r.path ) );
        // The catalog mirrors Serve's purchase items in order: chapter2 persistent, then hints
        // consumable.
        Assert.Equal( new[] { BillingType.PERSISTENT, BillingType.CONSUMABLE }, LanmeTiaBilling.Instance.catalog.Items.Select( i => i.Type ) );
        Host.Pause( true );
        Host.Pause( false );
        Assert.Equal( "registered", PlayerPrefs.GetString( "nonConsumableItems", "" ) );
        Assert.Equal( "resume", server.Received.Last().path );

        server.Received.Clear();
        Assert.InRange( new TitleScene( ApiScript ).Run(), 1, 10 );
        Assert.Empty( server.Received );
    }

    [Fact]
    public void AnUpdateAnswerOrADownServerShowsADialogWhoseOkLoadsSplash() {
        Serve( "2.0.0" );
        foreach( bool serverUp in new[] { true, false } ) {
            SaveManager.Instance.nonConsumableItems.Clear();
            // Run's result is above zero only while the server is up; either way a dialog is left
            // open.
            Assert.Equal( serverUp, new TitleScene( ApiScript ).Run( -1, 30 ) > 0 );
            Assert.NotNull( DialogBody() );
            Press( "OK" );
            Assert.Equal( "Splash", Application.loadedLevelName );
            // Stopping here makes the second pass run against no server.
            server.Stop();
        }
    }
}
