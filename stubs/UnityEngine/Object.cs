// Stand-in for Unity's scene objects, components and transform hierarchy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine;

public class SerializeField : Attribute {}

public class Object {
    public string name;
    static readonly List<GameObject> pending = new List<GameObject>();

    public static void Destroy( GameObject obj ) { pending.Add( obj ); }

    public static void DontDestroyOnLoad( Object target ) { ( target as GameObject ?? ( (Component)target ).gameObject ).kept = true; }

    /// <summary>
    /// Copies the object with its components' fields and its children.
    /// </summary>
    public static GameObject Instantiate( GameObject original ) {
        // Unlike Unity, which names the copy with a (Clone) suffix and points references within
        // the copied hierarchy at the copies, this stub keeps the name and clones components
        // shallowly, so their fields still refer to the original's objects.
        GameObject copy = new GameObject( original.name ) { activeSelf = original.activeSelf };
        copy.components.Clear();
        foreach( Component component in original.components ) {
            Component clone = (Component)component.MemberwiseClone();
            clone.gameObject = copy;
            if( clone is MonoBehaviour behaviour ) {
                behaviour.routines = new List<IEnumerator>();
                behaviour.awoken = false;
            }
            copy.components.Add( clone );
        }
        copy.transform = (Transform)copy.components[0];
        foreach( GameObject child in original.children ) {
            Instantiate( child ).transform.SetParent( copy.transform );
        }
        copy.Wake();
        return copy;
    }

    internal static void DestroyPending() {
        GameObject[] due = pending.ToArray();
        pending.Clear();
        foreach( GameObject obj in due.Where( o => !o.destroyed ) ) {
            obj.transform.Siblings().Remove( obj );
            obj.Release();
        }
    }
}

public class GameObject : Object {
    internal static readonly List<GameObject> roots = new List<GameObject>();
    internal readonly List<Component> components = new List<Component>();
    internal readonly List<GameObject> children = new List<GameObject>();
    internal GameObject parent;
    internal bool kept, destroyed;

    public Transform transform { get; internal set; }
    public bool activeSelf { get; internal set; } = true;
    public bool activeInHierarchy { get { return activeSelf && ( parent == null || parent.activeInHierarchy ); } }

    public GameObject( string name, params Type[] types ) {
        this.name = name;
        roots.Add( this );
        // Of the types given, only RectTransform is used, to pick the transform; Unity also adds
        // each listed component.
        transform = types.Contains( typeof( RectTransform ) ) ? new RectTransform() : new Transform();
        transform.gameObject = this;
        components.Add( transform );
    }

    /// <summary>
    /// A Graphic, Selectable or CanvasGroup makes the object a UI object with a RectTransform.
    /// </summary>
    public T AddComponent<T>() where T : Component, new() {
        T component = new T { gameObject = this };
        if( !( transform is RectTransform ) && ( component is Graphic || component is Selectable || component is CanvasGroup ) ) {
            components[0] = transform = new RectTransform { gameObject = this, localPosition = transform.localPosition, localScale = transform.localScale };
        }
        components.Add( component );
        Wake();
        return component;
    }

    public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }

    public T GetComponentInChildren<T>() where T : class {
        return GetComponent<T>() ?? children.Where( c => c.activeSelf ).Select( c => c.GetComponentInChildren<T>() ).FirstOrDefault( f => f != null );
    }

    /// <summary>
    /// Unity also calls OnEnable and OnDisable here; this stub only sends Awake to components not
    /// yet awoken.
    /// </summary>
    public void SetActive( bool value ) {
        activeSelf = value;
        Wake();
    }

    public static GameObject Find( string name ) { return All( roots ).FirstOrDefault( o => o.name == name && o.activeInHierarchy ); }

    internal static IEnumerable<GameObject> All( List<GameObject> objects ) { return objects.ToList().SelectMany( o => All( o.children ).Prepend( o ) ); }

    internal void Wake() {
        if( activeInHierarchy ) {
            foreach( MonoBehaviour behaviour in components.OfType<MonoBehaviour>().Where( b => !b.awoken ).ToList() ) {
                behaviour.awoken = true;
                Host.Send( behaviour, "Awake" );
            }
            children.ToList().ForEach( c => c.Wake() );
        }
    }

    internal void Release() {
        destroyed = true;
        foreach( MonoBehaviour behaviour in components.OfType<MonoBehaviour>() ) {
            behaviour.routines.Clear();
            if( behaviour.awoken ) {
                Host.Send( behaviour, "OnDestroy" );
            }
        }
        children.ForEach( c => c.Release() );
    }
}

public class Component : Object {
    public GameObject gameObject { get; internal set; }
    public Transform transform { get { return gameObject.transform; } }

    public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
}

public class Behaviour : Component {
    public bool enabled = true;
}

public class MonoBehaviour : Behaviour {
    internal List<IEnumerator> routines = new List<IEnumerator>();
    internal bool awoken;

    public void StartCoroutine( IEnumerator routine ) {
        if( routine.MoveNext() ) {
            routines.Add( routine );
        }
    }

    public void StopCoroutine( IEnumerator routine ) { routines.Remove( routine ); }
}

public class Transform : Component, IEnumerable {
    public Vector3 localPosition;
    public Vector3 localScale = new Vector3( 1, 1, 1 );

    public int childCount { get { return gameObject.children.Count; } }
    public Transform GetChild( int index ) { return gameObject.children[index].transform; }

    /// <summary>
    /// Unity's SetParent keeps the world position by default and changes localPosition to do so;
    /// this stub leaves localPosition as it was.
    /// </summary>
    public void SetParent( Transform newParent ) {
        Siblings().Remove( gameObject );
        gameObject.parent = newParent?.gameObject;
        Siblings().Add( gameObject );
        gameObject.Wake();
    }

    public void SetSiblingIndex( int index ) {
        List<GameObject> siblings = Siblings();
        siblings.Remove( gameObject );
        siblings.Insert( Math.Clamp( index, 0, siblings.Count ), gameObject );
    }

    public void SetAsFirstSibling() { SetSiblingIndex( 0 ); }
    public void SetAsLastSibling() { SetSiblingIndex( int.MaxValue ); }

    public void DetachChildren() { gameObject.children.ToList().ForEach( c => c.transform.SetParent( null ) ); }
    public IEnumerator GetEnumerator() { return gameObject.children.Select( c => c.transform ).ToList().GetEnumerator(); }
    internal List<GameObject> Siblings() { return gameObject.parent?.children ?? GameObject.roots; }
}

public class RectTransform : Transform {
    public Vector2 anchoredPosition, sizeDelta;
}
