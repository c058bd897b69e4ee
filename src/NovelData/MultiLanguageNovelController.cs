using UnityEngine;

namespace NovelData;

/// <summary>
/// Lives on the running novel's scene; Instance is null where no novel runs.
/// </summary>
public class MultiLanguageNovelController : MonoBehaviour {
    public static MultiLanguageNovelController Instance { get; private set; }

    void Awake() {
        Instance = this;
    }

    void OnDestroy() {
        Instance = null;
    }

    public void ChangeLanguageAndReload() {
        Application.LoadLevel( Application.loadedLevelName );
    }
}
