/*
 * Validates a contact form and sends it. The email must match the address pattern and the inquiry
 * must not be empty; otherwise a warning dialog appears and nothing is sent. On success, a
 * dialog's OK button closes the panel through its ModalPanelBase. A request error shows a network
 * dialog and leaves the form open.
 */
using uLUUI;
using UnityEngine;
using System.Text.RegularExpressions;
using NovelData;
using LanmeTia.Networking;

public class SupportPanel : MonoBehaviour {
    [SerializeField] InputFieldRetain email;
    [SerializeField] InputFieldRetain inquiry;
    public void OnSendButton() {
        // Reads the wrapped text component of each retained input field.
        if( IsEmailAddress( email.text.text ) == false ) {
            new uLUUIDialogBuilder()
                .SetBody( LULocalization.Get("support_warning_email") )
                .AddCancelButton( LULocalization.Get("OK") )
                .Build();
            return;
        }
        
        if( string.IsNullOrEmpty( inquiry.text.text ) ) {
            new uLUUIDialogBuilder()
                .SetBody( LULocalization.Get("support_waning_body") )
                .AddCancelButton( LULocalization.Get("OK") )
                .Build();
            return;
        }
        NovelAPI.SendContact( email.text.text, inquiry.text.text, s => {
            new uLUUIDialogBuilder()
                .SetBody( LULocalization.Get("support_send_complete") )
                .AddButton( LULocalization.Get("OK"), () => {
                    // Closing goes through ModalPanelBase, so this panel needs that component.
                    GetComponent<ModalPanelBase>().Close();
                    return true;
                } )
                .Build();
        }, e => {
            new uLUUIDialogBuilder()
                .SetBody( LULocalization.Get("dialog_networkerror_body") )
                .AddCancelButton( LULocalization.Get("OK") )
                .Build();
        } );
    }
    
    bool IsEmailAddress( string rawText ) {
        string pattern = @"^(?!\.)(""([^""\r\\]|\\[""\r\\])*""|([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\.)\.)*)(?<!\.)@[a-z0-9][\w\.-]*[a-z0-9]\.[a-z][a-z\.]*[a-z]$";
        Regex regex = new Regex( pattern, RegexOptions.IgnoreCase );
        return regex.IsMatch( rawText );
    }
}
