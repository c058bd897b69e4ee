// Stand-in for the uLUUI UI library's touch-blocking screen.
using UnityEngine;
using UnityEngine.UI;

public static class uLUUITouchBlockScreen {
    public static GameObject Create( GameObject parent, Color color ) {
        GameObject screen = new GameObject( "TouchBlockScreen", typeof( RectTransform ) );
        screen.transform.SetParent( parent.transform );
        screen.AddComponent<Image>().color = color;
        screen.AddComponent<Button>();
        return screen;
    }
}
