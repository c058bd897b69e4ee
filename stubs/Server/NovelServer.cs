// Stand-in for the novel's server: an HttpListener on the given URL that answers the LanmeTia
// SDK's requests and keeps each one it receives.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text.Json;
using System.Threading;
using LanmeTia.Json;

namespace Server;

public class NovelServer {
    public readonly List<(string path, JsonElement body)> Received = new List<(string path, JsonElement body)>();
    readonly HttpListener listener = new HttpListener();
    readonly HashSet<string> users = new HashSet<string>();
    readonly Version version;
    readonly PurchaseItem[] products;

    public NovelServer( string url, string version, params PurchaseItem[] products ) {
        this.version = new Version( version );
        this.products = products;
        listener.Prefixes.Add( url );
        listener.Start();
        new Thread( Serve ) { IsBackground = true }.Start();
    }

    public void Stop() { listener.Close(); }

    /// <summary>
    /// register answers first for a new user id, update for an older version.
    /// </summary>
    void Serve() {
        while( listener.IsListening ) {
            HttpListenerContext context;
            try {
                context = listener.GetContext();
            } catch( HttpListenerException ) {
                return;
            }
            JsonElement request = JsonDocument.Parse( new StreamReader( context.Request.InputStream ).ReadToEnd() ).RootElement;
            string path = Path.GetFileName( context.Request.Url.AbsolutePath );
            Received.Add( ( path, request ) );
            object answer = new DataResult { result = "ok" };
            if( path == "register" ) {
                answer = new DataRegister {
                    update = new Version( request.GetProperty( "version" ).GetString() ) < version,
                    first = users.Add( request.GetProperty( "user_id" ).GetString() )
                };
            } else if( path == "purchase_list" ) {
                answer = new DataPurchaseList { items = products };
            }
            JsonSerializer.Serialize( context.Response.OutputStream, answer, answer.GetType(), new JsonSerializerOptions { IncludeFields = true } );
            context.Response.Close();
        }
    }
}
