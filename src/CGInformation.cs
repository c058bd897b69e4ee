/*
 * Pairs a string tag with an integer index as a plain data holder.
 */
using UnityEngine;
using NovelData;
using UnityEngine.UI;
using uLUUI;

public class CGInformation {
    public string Tag;
    public int Index;
    public CGInformation( string tag, int index ) {
        Tag = tag;
        Index = index;
    }
}
