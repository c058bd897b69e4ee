// Stand-in for the LanmeTia SDK's networking.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using LanmeTia.Json;

namespace LanmeTia.Networking;

/// <summary>
/// Each call POSTs JSON with the user id, novel id and version to a path under the base URL, then
/// hands the parsed answer to ok, or a message to error when the server can't be reached or fails.
/// </summary>
public static class NovelAPI {
    static readonly HttpClient client = new HttpClient();
    static string baseUrl, userId, novelId, version;

    public static void Init( string baseUrl, string userId, string novelId, string version ) {
        ( NovelAPI.baseUrl, NovelAPI.userId, NovelAPI.novelId, NovelAPI.version ) = ( baseUrl, userId, novelId, version );
    }

    public static void SendRegister( string lang, Action<DataRegister> ok, Action<string> error ) { Send( "register", ok, error, "lang", lang ); }
    public static void SendResume( Action<DataResult> ok, Action<string> error ) { Send( "resume", ok, error ); }
    public static void SendHardwareInformation( Action<DataResult> ok, Action<string> error ) { Send( "hardware", ok, error, "os", Environment.OSVersion.ToString() ); }
    public static void SendPurchaseList( Action<DataPurchaseList> ok, Action<string> error ) { Send( "purchase_list", ok, error ); }
    public static void SendContact( string email, string body, Action<DataResult> ok, Action<string> error ) { Send( "contact", ok, error, "email", email, "body", body ); }

    static void Send<T>( string path, Action<T> ok, Action<string> error, params string[] fields ) {
        var data = new Dictionary<string, string> { { "user_id", userId }, { "novel_id", novelId }, { "version", version } };
        for( int i = 0; i < fields.Length; i += 2 ) {
            data[fields[i]] = fields[i + 1];
        }
        string answer;
        try {
            HttpResponseMessage response = client.PostAsync( baseUrl + path, new StringContent( JsonSerializer.Serialize( data ) ) ).GetAwaiter().GetResult();
            answer = response.EnsureSuccessStatusCode().Content.ReadAsStringAsync().GetAwaiter().GetResult();
        } catch( HttpRequestException e ) {
            error?.Invoke( e.Message );
            return;
        }
        ok?.Invoke( JsonSerializer.Deserialize<T>( answer, new JsonSerializerOptions { IncludeFields = true } ) );
    }
}
