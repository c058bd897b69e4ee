/*
 * Reads the base URL, novel id and version from the NovelConstants JSON resource on first use and
 * keeps them for later calls.
 */
using UnityEngine;

namespace NovelData;

public class NovelConstants {
    public string APIBaseUrl, NovelId, Version;

    static NovelConstants instance;

    public static NovelConstants Instance {
        get { return instance ??= JsonUtility.FromJson<NovelConstants>( Resources.Load<TextAsset>( "NovelConstants" ).text ); }
    }
}
