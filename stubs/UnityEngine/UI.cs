// Stand-in for Unity's UI: graphics, selectables and their events. A press is onClick.Invoke().
using System;

namespace UnityEngine.UI;

public class UnityEvent {
    Action listeners;

    public void AddListener( Action call ) { listeners += call; }
    public void Invoke() { listeners?.Invoke(); }
}

public class UnityEvent<T> {
    Action<T> listeners;

    public void AddListener( Action<T> call ) { listeners += call; }
    public void Invoke( T value ) { listeners?.Invoke( value ); }
}

public class Graphic : Behaviour {
    public Color color = new Color( 1f, 1f, 1f, 1f );
}

public class Image : Graphic {
    public Sprite sprite;

    public void SetNativeSize() { ( (RectTransform)transform ).sizeDelta = new Vector2( sprite.rect.width, sprite.rect.height ); }
}

public class Text : Graphic {
    public string text;
}

public class Selectable : Behaviour {
    public bool interactable = true;
}

public class Button : Selectable {
    public UnityEvent onClick = new UnityEvent();
}

public class Slider : Selectable {
    public UnityEvent<float> onValueChanged = new UnityEvent<float>();
    float current;

    /// <summary>
    /// Unlike Unity's Slider, which clamps value to its minValue and maxValue (0 to 1 by default),
    /// this stub stores any value.
    /// </summary>
    public float value {
        get { return current; }
        set {
            if( value != current ) {
                current = value;
                onValueChanged.Invoke( value );
            }
        }
    }
}

public class InputField : Selectable {
    public string text;
    public UnityEvent<string> onEndEdit = new UnityEvent<string>();
}
