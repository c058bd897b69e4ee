/*
 * Provides the shared setup for the scene tests, plus helpers to start a NovelServer at the API
 * URL and to read or press the open Dialog; parallel runs are off for the assembly, as the tests
 * share the loaded scene and singletons.
 */
using System;
using System.Net;
using System.Net.Sockets;
using LanmeTia.Json;
using NovelData;
using Server;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior( DisableTestParallelization = true )]

// Each test starts on an emptied scene with default settings, and the API URL on a free port.
public abstract class SceneTest : IDisposable {
    protected NovelServer server;

    protected SceneTest() {
        Application.LoadLevel( "Test" );
        // Unity applies LoadLevel at the end of the frame, so a frame runs before the settings are
        // reset.
        Host.Frame();
        ConfigCenter.Instance.ResetSettings();
        // Port 0 lets the system pick a free port; the listener is stopped so the server can bind
        // it later.
        TcpListener probe = new TcpListener( IPAddress.Loopback, 0 );
        probe.Start();
        NovelConstants.Instance.APIBaseUrl = "http://localhost:" + ( (IPEndPoint)probe.LocalEndpoint ).Port + "/api/";
        probe.Stop();
    }

    protected void Serve( string version = "1.0.0" ) {
        server = new NovelServer( NovelConstants.Instance.APIBaseUrl, version,
            new PurchaseItem { product_id = "chapter2", item_type = "persistent" }, new PurchaseItem { product_id = "hints", item_type = "consumable" } );
    }

    public void Dispose() { server?.Stop(); }

    protected static GameObject Child( GameObject parent, string name ) {
        GameObject child = new GameObject( name, typeof( RectTransform ) );
        child.transform.SetParent( parent.transform );
        return child;
    }

    protected static string DialogBody() { return GameObject.Find( "Dialog" )?.GetComponent<Text>().text; }

    protected static void Press( string label ) {
        // Every direct child of Dialog whose Text matches the label is clicked, then a frame runs.
        foreach( Transform button in GameObject.Find( "Dialog" ).transform ) {
            if( button.GetComponent<Text>().text == label ) {
                button.GetComponent<Button>().onClick.Invoke();
            }
        }
        Host.Frame();
    }
}
