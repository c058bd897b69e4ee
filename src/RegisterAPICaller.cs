/*
 * Registers the user with the novel API once per save. It first initialises the API client, and if
 * the "registered" item is already saved it calls onFinish at once and sends nothing. Otherwise it
 * sends a register request. On success it runs follow-up calls, marks the save and calls onFinish.
 * On error it shows the message in a dialog whose button reloads the Splash scene, and onFinish is
 * not called.
 */
using System;
using LanmeTia;
using LanmeTia.Billing;
using LanmeTia.Json;
using LanmeTia.Networking;
using NovelData;
using uLUUI;
using UnityEngine;

public static class RegisterAPICaller
{
    public static void Call( Action onFinish ) {
        NovelAPI.Init( NovelConstants.Instance.APIBaseUrl, SaveManager.Instance.User_ID, NovelConstants.Instance.NovelId, NovelConstants.Instance.Version );

        if (SaveManager.Instance.nonConsumableItems.Contains("registered")){
            onFinish();
            return;
        }

        NovelAPI.SendRegister( "en", 
            s => {
                // Follow-up calls are started before onFinish, so the caller resumes without
                // waiting for their replies.
                StartAPISuccessCallback(s);
                SaveManager.Instance.nonConsumableItems.Add("registered");
                onFinish();
            },
            e => {
                new uLUUIDialogBuilder()
                    .SetBody( e )
                    .AddButton( "OK", () => {
                        Application.LoadLevel( "Splash" );
                        return true;
                    } )
                    .Build();
            }
        );
    }
        
    /// <summary>
    /// Subscribes a resume report to the app's resume event, sends hardware information and
    /// requests the purchase list to build a billing catalog. If the server reports an update, a
    /// dialog sends the user back to Splash; otherwise, on a first registration, another hardware
    /// report is sent.
    /// </summary>
    static void StartAPISuccessCallback(DataRegister data){
        LanmeTiaEventDispatcher.Instance.onResume += (a, b) => NovelAPI.SendResume( null, null );
        NovelAPI.SendHardwareInformation( null, null );
        // Billing is initialised even when the list has no items, in that case with an empty
        // catalog.
        NovelAPI.SendPurchaseList( d => {
            Debug.Log( "got product list" );
            Catalog catalog = new Catalog();
            if( d.items != null ){
                foreach( PurchaseItem item in d.items ) {
                    Debug.Log( item.body );
                    // Only item_type "consumable" gives a consumable item; any other value,
                    // including null, is persistent.
                    BillingType type = BillingType.PERSISTENT;
                    if( item.item_type == "consumable" ) {
                        type = BillingType.CONSUMABLE;
                    }
                    Catalog.Item catalogItem = new Catalog.Item( item.product_id, type );
                    catalog.Items.Add( catalogItem );
                }
            }else{
                Debug.LogError( "No billing item found!" );
            }

            var bilInstance = LanmeTiaBilling.Instance;
            // Kept across scene loads, so the billing object outlives a Splash reload.
            GameObject.DontDestroyOnLoad(bilInstance);
            bilInstance.Init( catalog );
        }, null );

        if( data.update ) {
            new uLUUIDialogBuilder()
                .SetBody( "アップデートがあります。お手数ですが、ストアからアプリの最新バージョンをダウンロードし、再度起動してください。" )
                .AddButton( "OK", () => {
                    Application.LoadLevel( "Splash" );
                    return true;
                } )
                .Build();
        }else if(data.first){
            NovelAPI.SendHardwareInformation( s => {}, e => {} );
        }
    }
}
