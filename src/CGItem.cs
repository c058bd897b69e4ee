/*
 * Switches the item to its unlocked look by setting the Image sprite and making the Button
 * interactable. When a detail object is assigned, its first child Text shows "unlocked/max", e.g.
 * 2 and 5 give "2/5".
 */
using uLUUI;
using UnityEngine;
using UnityEngine.UI;

public class CGItem : MonoBehaviour {
    [SerializeField] GameObject detail;

    public void Unlock( Sprite sprite, int unlockedDifs, int maxDifs ) {
        if( detail != null ) {
            detail.SetActive( true );
            detail.GetComponentInChildren<Text>().text = unlockedDifs.ToString() + "/" + maxDifs.ToString();
        }
        GetComponent<Image>().sprite = sprite;
        GetComponent<Button>().interactable = true;
    }
}
