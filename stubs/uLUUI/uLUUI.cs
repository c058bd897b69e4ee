// Stand-in for the uLUUI UI library: tools, dialog builder, button sets, field wrapper, modal panel.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace uLUUI;

public static class uLUUITools {
    public static GameObject AddChild( GameObject parent, GameObject prefab ) {
        GameObject child = UnityEngine.Object.Instantiate( prefab );
        child.transform.SetParent( parent.transform );
        return child;
    }

    public static Color ColorWithCode( string code ) {
        int rgb = int.Parse( code.TrimStart( '#' ), NumberStyles.HexNumber );
        return new Color( ( rgb >> 16 & 0xff ) / 255f, ( rgb >> 8 & 0xff ) / 255f, ( rgb & 0xff ) / 255f, 1f );
    }
}

/// <summary>
/// The dialog is a UI object named "Dialog" with the body Text and a labelled Button per entry;
/// Build logs the body and the labels.
/// </summary>
public class uLUUIDialogBuilder {
    string body;
    string separator = " / ";
    readonly List<(string label, Func<bool> onPress)> buttons = new List<(string label, Func<bool> onPress)>();

    public uLUUIDialogBuilder SetBody( string text ) {
        body = text;
        return this;
    }

    public uLUUIDialogBuilder AddButton( string label, Func<bool> onPress ) {
        buttons.Add( ( label, onPress ) );
        return this;
    }

    public uLUUIDialogBuilder AddCancelButton( string label ) { return AddButton( label, () => true ); }

    public uLUUIDialogBuilder SetHorizontalButtonStyle() {
        separator = " | ";
        return this;
    }

    public void Build() {
        GameObject dialog = new GameObject( "Dialog", typeof( RectTransform ) );
        dialog.AddComponent<Text>().text = body;
        foreach( var entry in buttons ) {
            GameObject button = new GameObject( "Button", typeof( RectTransform ) );
            button.transform.SetParent( dialog.transform );
            button.AddComponent<Text>().text = entry.label;
            button.AddComponent<Button>().onClick.AddListener( () => {
                if( entry.onPress() ) {
                    UnityEngine.Object.Destroy( dialog );
                }
            } );
        }
        Debug.Log( "Dialog: " + body + " [" + string.Join( separator, buttons.Select( b => b.label ) ) + "]" );
    }
}

/// <summary>
/// The object's child Buttons; the selected one is shown as not interactable.
/// </summary>
public class uLUUIButtonSet : MonoBehaviour {
    public Action<int> OnUserValueChanged;
    int selected;

    /// <summary>
    /// The selected button's index; setting it shows the selection and does not call back.
    /// </summary>
    public int Value {
        get { return selected; }
        set {
            selected = value;
            for( int i = 0; i < transform.childCount; ++i ) {
                transform.GetChild( i ).GetComponent<Button>().interactable = i != value;
            }
        }
    }

    void Awake() {
        for( int i = 0; i < transform.childCount; ++i ) {
            int index = i;
            transform.GetChild( i ).GetComponent<Button>().onClick.AddListener( () => {
                Value = index;
                OnUserValueChanged?.Invoke( index );
            } );
        }
    }
}

public class uLUUIButtonCOMMSet : uLUUIButtonSet {}

/// <summary>
/// Wraps the InputField on its object: text is the field the user types into.
/// </summary>
public class InputFieldRetain : MonoBehaviour {
    public InputField text { get { return GetComponent<InputField>(); } }
}

public class ModalPanelBase : MonoBehaviour {
    public void Close() { Destroy( gameObject ); }
}
