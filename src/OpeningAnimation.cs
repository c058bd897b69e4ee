/*
 * Plays a scripted sequence read from an XML text asset, where each child of the root is a cluster
 * and each cluster's children are steps run in order by a coroutine. Update starts the next
 * cluster whenever no coroutine is current. StartNextCluster walks the list, and for "thread"
 * clusters it at once starts the following cluster too, so they run side by side. Steps create,
 * clear, extend, delete and tween objects kept by tag in animatedObjects, which starts with the
 * title widget under "widget". ClickSkip replays a "skippable" cluster with instant assignments
 * instead of tweens and with waits cut short.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using NovelData;
using NovelParser;

public class OpeningAnimation : MonoBehaviour
{
    [SerializeField] GameObject imagePrefab;
    [SerializeField] GameObject widthFitPrefab;
    [SerializeField] TextAsset openingXML;
    [SerializeField] GameObject spriteParent;
    [SerializeField] GameObject titleComponentWidget;
    /// <summary>
    /// Top-level nodes of the XML root in document order. StartNextCluster finds the current
    /// position with IndexOf, comparing by reference.
    /// </summary>
    List<XNode> clusters;
    /// <summary>
    /// Null until the first cluster starts. ClusterProcess compares against it to tell whether its
    /// cluster still owns the sequence.
    /// </summary>
    XNode currentCluster;
    /// <summary>
    /// The cluster's type attribute, or empty when it has none. "skippable", "thread" and "api"
    /// change behaviour, and the iosapi step sets it to null to signal that registration is done.
    /// </summary>
    string currentClusterType;
    /// <summary>
    /// The enumerator Update waits on; null means the next cluster may start.
    /// </summary>
    IEnumerator currentCoroutine;

    /// <summary>
    /// Used instead of a linear curve whenever a tween step has any curve attribute.
    /// </summary>
    AnimationCurve easeout;

    bool isFinished;

    XElement currentNode;
    Dictionary<string, GameObject> animatedObjects;
    int maxDepth;
    static readonly string TexturePrefabPath = "GUIPrefabs/TitleScene/TextureElement";

    void Awake()
    {
        clusters = new List<XNode>();          
        // Slope 2 at the start and 0 at the end over [0,1], so motion is fast at first and
        // flattens out. keys[0] is edited through the array element because Keyframe is a struct.
        var keys = new [] {new Keyframe(0f, 0f), new Keyframe(1f, 1f){ outTangent = 0f }};
        keys[0].outTangent = 2f;
        easeout = new AnimationCurve(keys);
        animatedObjects = new Dictionary<string, GameObject>();
        // Pre-registered so steps can animate the widget by the tag "widget" without creating it.
        animatedObjects.Add("widget", titleComponentWidget);
        XDocument document = XDocument.Parse( openingXML.text );
        // Every top-level node becomes a cluster, so the root should hold only elements; each is
        // cast to XElement later.
        foreach( XNode node in document.Root.Nodes() ) {
            Debug.Log("OpenningAnimation::: " + node);
            clusters.Add( node );
        }
    }

    /// <summary>
    /// Only skippable clusters react. The running coroutine is stopped and the same cluster is
    /// replayed in skip mode as the current coroutine.
    /// </summary>
    public void ClickSkip(){
        Debug.Log( "skip" );
        if( currentClusterType == "skippable" ) {
            StopCoroutine( currentCoroutine );
            currentCoroutine = ClusterProcess( currentCluster, true );
            StartCoroutine( currentCoroutine );
        }
    }

    void Update(){
        // The type check keeps an "api" cluster holding the sequence until its iosapi step clears
        // the type.
        if( !isFinished && currentCoroutine == null && currentClusterType != "api" ) {
            StartNextCluster();
        }
    }

    /// <summary>
    /// Moves to the first cluster or the one after the current one, reads its type and starts its
    /// coroutine. Past the last cluster it marks the sequence finished and disables this object's
    /// Button instead. A "thread" cluster recurses at once, so currentCoroutine ends up pointing at
    /// the later cluster. For example, with clusters [A thread, B thread, C], A, B and C all start
    /// in one frame, and Update waits only for C.
    /// </summary>
    void StartNextCluster()
    {
        // Needs at least one cluster, since clusters[0] is read directly.
        if( currentCluster == null ) {
            currentCluster = clusters[0];
        } else {
            int index = clusters.IndexOf( currentCluster );
            // Reached after the last cluster has run, or has been started when it is a trailing
            // thread cluster. isFinished then stops Update from calling here again.
            if( index == clusters.Count - 1 ) {
                isFinished = true;
                GetComponent<UnityEngine.UI.Button>().interactable = false;
                return;
            } else {
                currentCluster = clusters[index + 1];
            }
        }
        
        // A missing type becomes empty, which runs as a plain sequential cluster.
        if( ((XElement)currentCluster).Attribute( "type" ) != null ) {
            currentClusterType = ((XElement)currentCluster).Attribute( "type" ).Value;
        } else {
            currentClusterType = string.Empty;
        }
        
        currentCoroutine = ClusterProcess( currentCluster, false );
        StartCoroutine( currentCoroutine );

        // Thread clusters don't block: the recursion starts the next cluster in the same frame and
        // overwrites currentCoroutine and currentClusterType.
        if( currentClusterType == "thread" ) {
            StartNextCluster();
        }
    }
    
    /// <summary>
    /// Runs each step of a cluster by its name attribute; every step needs a name, and most also
    /// need a tag or other attributes read with .Value. isSkipMode makes tweens instant and cuts
    /// waits to one frame.
    /// </summary>
    IEnumerator ClusterProcess( XNode cluster, bool isSkipMode )
    {
        if( isSkipMode ) {
            currentClusterType = "skippable";
        }
        // Every child is cast to XElement, so a cluster should contain only elements.
        foreach( XElement element in ((XElement)cluster).Nodes() ) {
            GameObject targetObject = null;
            switch( element.Attribute( "name" ).Value ) {
                // Yields each frame until the register callback clears currentClusterType. When
                // registration is already saved, the callback runs inside Call and no frame is
                // waited. On a request error the callback is not called, and the error dialog's
                // button reloads the Splash scene instead.
                case "iosapi":
                    Debug.Log( "ios api called" );
                    RegisterAPICaller.Call( () => {
                        currentClusterType = null;
                    } );
                    // Both null and empty count as done, which is why the callback may set null.
                    while( string.IsNullOrEmpty( currentClusterType ) == false ) {
                        yield return null;
                    }
                    break;
                
                case "sound":
                    // Fire-and-forget: the step doesn't wait for the clip, so the next step runs
                    // in the same frame.
                    string seName = element.Attribute( "file" ).Value;
                    MultiSceneSoundBuilder builder = new MultiSceneSoundBuilder();
                    builder.AddClip( seName );
                    builder.Play();
                    
                    break;
                
                case "wait":
                    // time counts frames, not seconds; for example, time="30" yields 30 frames. In
                    // skip mode the step yields once and moves on, and time="0" yields nothing.
                    int waitTime = int.Parse( element.Attribute( "time" ).Value );
                    for( int i = 0; i < waitTime; ++i ) {
                        yield return null;
                        if( isSkipMode ) {
                            break;
                        }
                    }
                    break;
                
                case "image":
                    // A later step with the same tag replaces the dictionary entry, while the
                    // earlier object stays in the scene.
                    targetObject = CreateSpriteAndSetTransform( element );
                    animatedObjects[element.Attribute( "tag" ).Value] = targetObject;
                    break;
                    
                case "fadingobject":
                    targetObject = CreateFadingObject( element );
                    animatedObjects[element.Attribute( "tag" ).Value] = targetObject;
                    break;

                case "clear":
                    // Destroys the tagged object's children but keeps the object itself.
                    targetObject = animatedObjects[element.Attribute( "tag" ).Value];
                    foreach( Transform tr in targetObject.transform ) {
                        Destroy( tr.gameObject );
                    }
                    // Destroy only takes effect at the end of the frame, so detaching makes the
                    // children stop counting as children right away, before a following add step
                    // orders siblings.
                    targetObject.transform.DetachChildren();
                    break;
                case "add":
                    // The depth applied by SetupImage is a sibling index under spriteParent, so
                    // reparenting afterwards drops it.
                    targetObject = CreateSpriteAndSetTransform( element );
                    targetObject.transform.SetParent( animatedObjects[element.Attribute( "tag" ).Value].transform );

                    // First among the new parent's children, so it draws behind that object's
                    // existing children.
                    targetObject.transform.SetAsFirstSibling();
                    break;

                case "delete":
                    // After this step, any step naming the tag throws KeyNotFoundException until
                    // an image or fadingobject step registers it again.
                    targetObject = animatedObjects[element.Attribute( "tag" ).Value];
                    Destroy( targetObject );
                    animatedObjects.Remove( element.Attribute( "tag" ).Value );
                    break;               
                
                case "alpha":
                case "position":
                case "scale":
                    // Action starts the tween without waiting, so a following wait step is what
                    // gives it time to play.
                    targetObject = animatedObjects[element.Attribute( "tag" ).Value];
                    Action( element, targetObject, isSkipMode );
                    break;
                    
                default:
                    // Unknown steps are logged and skipped; the cluster continues.
                    Debug.LogError( "unknown element: " + element.Attribute( "name" ).Value );
                    break;
            }
            // Runs after every step to keep spriteParent last among its siblings, so the opening's
            // objects draw above the other children of its parent.
            spriteParent.transform.SetAsLastSibling();
        }
        // Only the cluster that is still current releases the sequence, not a thread cluster that
        // ends after the next one started.
        if( cluster == currentCluster ) {
            currentCoroutine = null;
        }
    }
    
    /// <summary>
    /// A missing attribute gives the default. A present one is parsed with the invariant culture,
    /// so "1.5" reads the same on devices that use a comma decimal separator; a malformed value
    /// throws FormatException.
    /// </summary>
    private float ParseFloatAttribute( XElement node, string tag, float defaultValue ) {
        if( node.Attribute( tag ) == null ) {
            return defaultValue;
        } else {
            return float.Parse( node.Attribute( tag ).Value, CultureInfo.InvariantCulture );
        }
    }

    /// <summary>
    /// Same contract as ParseFloatAttribute but for integers, parsed with the current culture.
    /// </summary>
    private int ParseIntAttribute(XElement node, string tag, int defaultValue)
    {
        if (node.Attribute(tag) == null)
        {
            return defaultValue;
        }
        else
        {
            return int.Parse(node.Attribute(tag).Value);
        }
    }

    /// <summary>
    /// Instantiates the Resources prefab at the path attribute under spriteParent, with depth
    /// defaulting to 1 rather than 0 as in SetupImage. The position goes to anchoredPosition when
    /// there is a RectTransform, else to localPosition.
    /// </summary>
    private GameObject CreateObjectFromPrefab(XElement node)
    {
        GameObject obj = uLUUI.uLUUITools.AddChild(spriteParent, Resources.Load<GameObject>(node.Attribute("path").Value));
        float x = ParseFloatAttribute(node, "x", 0);
        float y = ParseFloatAttribute(node, "y", 0);
        obj.transform.SetSiblingIndex(ParseIntAttribute(node, "depth", 1));

        if (obj.GetComponent<RectTransform>() != null)
        {
            obj.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
        }
        else
        {
            obj.transform.localPosition = new Vector3(x, y);
        }
        return obj;
    }

    /// <summary>
    /// Builds a block of the coloured code with alpha defaulting to 1. Unlike images, depth is
    /// required here and parsed without a default.
    /// </summary>
    private GameObject CreateFadingObject(XElement node)
    {
        Color color = uLUUI.uLUUITools.ColorWithCode(node.Attribute("color").Value);
        color.a = ParseFloatAttribute(node, "alpha", 1);
        GameObject obj = uLUUITouchBlockScreen.Create(spriteParent, color);
        obj.transform.SetSiblingIndex(int.Parse(node.Attribute("depth").Value));
        // With its Button disabled, the block's onClick doesn't fire.
        obj.GetComponent<UnityEngine.UI.Button>().enabled = false;
        return obj;
    }

    /// <summary>
    /// Scale defaults to 1 on each axis, so scalex="2" alone doubles only the width.
    /// </summary>
    private GameObject CreateSpriteAndSetTransform(XElement node)
    {
        GameObject obj = uLUUI.uLUUITools.AddChild(spriteParent, imagePrefab);
        SetupImage(obj, node);
        // Must follow SetupImage, because the native size comes from the sprite it assigns.
        obj.GetComponent<UnityEngine.UI.Image>().SetNativeSize();
        float sx = ParseFloatAttribute(node, "scalex", 1);
        float sy = ParseFloatAttribute(node, "scaley", 1);
        obj.transform.localScale = new Vector3(sx, sy, 1);
        return obj;
    }

    /// <summary>
    /// Takes its size from the prefab's own sizeDelta instead of the texture's size.
    /// </summary>
    private GameObject CreateFittingImage(XElement node)
    {
        GameObject obj = uLUUI.uLUUITools.AddChild(spriteParent, widthFitPrefab);
        SetupImage(obj, node);
        obj.GetComponent<RectTransform>().sizeDelta = widthFitPrefab.GetComponent<RectTransform>().sizeDelta;
        return obj;
    }

    /// <summary>
    /// Shared setup for image steps: loads the sprite, then sets alpha, depth and position from the
    /// node's attributes.
    /// </summary>
    private void SetupImage(GameObject imageObject, XElement node)
    {
        Texture2D texture = Resources.Load<Texture2D>(node.Attribute("texture").Value);
        // Wraps the whole texture with a centred pivot; a wrong path leaves texture null, and
        // reading texture.width then throws.
        Sprite sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        imageObject.GetComponent<UnityEngine.UI.Image>().sprite = sprite;

        // Only alpha comes from the node; the prefab's RGB tint is kept.
        Color color = imageObject.GetComponent<UnityEngine.UI.Image>().color;
        color.a = ParseFloatAttribute(node, "alpha", 1);
        imageObject.GetComponent<UnityEngine.UI.Image>().color = color;

        // Depth is a sibling index under the current parent, where 0 draws first, behind the
        // others.
        int depth = ParseIntAttribute(node, "depth", 0);
        imageObject.transform.SetSiblingIndex(depth);
        maxDepth = Mathf.Max(depth, maxDepth);

        float x = ParseFloatAttribute(node, "x", 0);
        float y = ParseFloatAttribute(node, "y", 0);
        imageObject.GetComponent<RectTransform>().anchoredPosition = new Vector2(x, y);
    }
    
    /// <summary>
    /// Applies an alpha, position or scale change. Outside skip mode it starts a tween with the
    /// parsed duration; in skip mode it assigns the target value at once. duration is required even
    /// when skipping.
    /// </summary>
    private void Action( XElement element, GameObject targetObject, bool isSkipMode ) {
        float time = float.Parse( element.Attribute( "duration" ).Value, CultureInfo.InvariantCulture );
        AnimationCurve curve = null;
        // Any curve attribute, whatever its value, selects easeout.
        if( element.Attribute( "curve" ) == null ) {
            curve = AnimationCurve.Linear( 0f, 0f, 1f, 1f );
        } else {
            curve = easeout;
        }
        
        switch( element.Attribute( "name" ).Value ) {
            case "alpha":
                float to = float.Parse( element.Attribute( "to" ).Value, CultureInfo.InvariantCulture );
                
                if( isSkipMode == false ) {
                    TweenAlpha.Begin( targetObject, time, to ).animationCurve = curve;
                } else {
                    // Disabling a running alpha tween stops it from overwriting the value set
                    // below.
                    TweenAlpha fade = targetObject.GetComponent<TweenAlpha>();
                    if( fade != null ) {
                        fade.enabled = false;
                    }
                    // A CanvasGroup takes priority; otherwise the object needs a Graphic, whose
                    // colour alpha is set.
                    CanvasGroup canvas = targetObject.GetComponent<CanvasGroup>();
                    if (  canvas != null ) {
                        canvas.alpha = to;
                    } else {
                        Color color = targetObject.GetComponent<UnityEngine.UI.Graphic>().color;
                        color.a = to;
                        targetObject.GetComponent<UnityEngine.UI.Graphic>().color = color;
                    }
                }
                break;

            case "position":
                // Skip mode needs a RectTransform on the target.
                Vector2 position = new Vector2( float.Parse( element.Attribute( "tox" ).Value, CultureInfo.InvariantCulture ), float.Parse( element.Attribute( "toy" ).Value, CultureInfo.InvariantCulture ) );
                if( isSkipMode == false ) {
                    TweenPosition.Begin( targetObject, time, position ).animationCurve = curve;
                } else {
                    targetObject.GetComponent<RectTransform>().anchoredPosition = position;
                }
                break;

            case "scale":
                // tox and toy are the target x and y scales; z stays 1.
                Vector3 scale = new Vector3( float.Parse( element.Attribute( "tox" ).Value, CultureInfo.InvariantCulture ), float.Parse( element.Attribute( "toy" ).Value, CultureInfo.InvariantCulture ), 1 );
                if( isSkipMode == false ) {
                    TweenScale.Begin( targetObject, time, scale ).animationCurve = curve;
                } else {
                    targetObject.transform.localScale = scale;
                }
                break;


        }
    }
}
