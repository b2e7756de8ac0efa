// Stand-in for NGUI's UIPanel (2.0.x) with the project's HideWidgets addition: holds its clip area
// (centre x, y and size z, w, in the panel's space; a zero size clips nothing).
using UnityEngine;

public class UIPanel : MonoBehaviour
{
    private Vector4 mClipRange = Vector4.zero;

    public Vector4 clipRange
    {
        get { return mClipRange; }
        set { mClipRange = value; }
    }

    // Project addition: turns the (active) widgets under go off when hide is set, on otherwise.
    public static void HideWidgets(GameObject go, bool hide)
    {
        foreach (UIWidget w in go.GetComponentsInChildren<UIWidget>())
            w.enabled = !hide;
    }
}
