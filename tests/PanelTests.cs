/*
 * Builds SupportPanel, CGItem and ScrollHandlePress objects by hand, wiring their fields through
 * Host.SetField, and checks what the server receives, which dialog opens and which sprites and
 * states change.
 */
using NovelData;
using uLUUI;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class PanelTests : SceneTest {
    // Sends the form from a panel built as the scene holds it, once the title has set the API up.
    static void Send( string email, string inquiry ) {
        // With registered in the list, RegisterAPICaller.Call sends nothing, which is why the good
        // form leaves exactly one request.
        SaveManager.Instance.nonConsumableItems.Add( "registered" );
        RegisterAPICaller.Call( () => {} );
        GameObject panel = new GameObject( "SupportPanel", typeof( RectTransform ) );
        panel.AddComponent<ModalPanelBase>();
        SupportPanel support = panel.AddComponent<SupportPanel>();
        foreach( string field in new[] { "email", "inquiry" } ) {
            GameObject child = Child( panel, field );
            child.AddComponent<InputField>().text = field == "email" ? email : inquiry;
            Host.SetField( support, field, child.AddComponent<InputFieldRetain>() );
        }
        support.OnSendButton();
    }

    [Fact]
    public void AGoodFormReachesTheServerAndOkClosesThePanel() {
        Serve();
        Send( "aki@example.com", "Help" );

        // The inquiry text arrives as the body property of the JSON request.
        Assert.Equal( "Help", Assert.Single( server.Received ).body.GetProperty( "body" ).GetString() );
        Assert.Equal( LULocalization.Get( "support_send_complete" ), DialogBody() );
        Press( "OK" );
        Assert.Null( GameObject.Find( "SupportPanel" ) );
    }

    [Fact]
    public void AnInvalidFormOrADownServerShowsItsDialogAndSendsNothing() {
        Serve();
        // Each form holds the email, the inquiry and the localization key of the expected warning:
        // first an address without @, then an empty inquiry.
        foreach( string[] form in new[] { new[] { "aki.example.com", "Help", "support_warning_email" }, new[] { "aki@example.com", "", "support_waning_body" } } ) {
            Send( form[0], form[1] );
            Assert.Equal( LULocalization.Get( form[2] ), DialogBody() );
            Press( "OK" );
        }
        Assert.Empty( server.Received );
        // With the server stopped, a valid form ends in the network error dialog instead.
        server.Stop();
        Send( "aki@example.com", "Help" );
        Assert.Equal( LULocalization.Get( "dialog_networkerror_body" ), DialogBody() );
    }

    [Fact]
    public void UnlockShowsTheSpriteAndTheProgressWhereThereIsADetail() {
        // One sprite serves both passes; Unlock(sprite, 2, 5) gives the count 2/5.
        Sprite sprite = new Sprite();
        foreach( bool withDetail in new[] { true, false } ) {
            GameObject item = new GameObject( "CGItem", typeof( RectTransform ) );
            item.AddComponent<Image>();
            item.AddComponent<Button>().interactable = false;
            CGItem cg = item.AddComponent<CGItem>();
            if( withDetail ) {
                GameObject detail = Child( item, "Detail" );
                Child( detail, "Count" ).AddComponent<Text>();
                // GetComponentInChildren skips inactive objects, so the 2/5 check also shows that
                // Unlock activates the detail.
                detail.SetActive( false );
                Host.SetField( cg, "detail", detail );
            }
            cg.Unlock( sprite, 2, 5 );
            Assert.Same( sprite, item.GetComponent<Image>().sprite );
            Assert.True( item.GetComponent<Button>().interactable );
            // Without a detail no Text exists, and the null-conditional yields null.
            Assert.Equal( withDetail ? "2/5" : null, item.GetComponentInChildren<Text>()?.text );
        }
    }

    [Fact]
    public void TheScrollHandleShowsPressedUntilADrop() {
        ScrollHandlePress handle = new GameObject( "Handle", typeof( RectTransform ) ).AddComponent<ScrollHandlePress>();
        Image image = handle.gameObject.AddComponent<Image>();
        Sprite normal = new Sprite(), pressed = new Sprite();
        Host.SetField( handle, "normal", normal );
        Host.SetField( handle, "pressed", pressed );

        // Pointer down swaps in the pressed sprite, and a drop puts the normal one back.
        handle.OnPointerDown( new PointerEventData() );
        Assert.Same( pressed, image.sprite );
        handle.OnDrop( new PointerEventData() );
        Assert.Same( normal, image.sprite );
    }
}
