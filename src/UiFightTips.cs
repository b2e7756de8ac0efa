using UnityEngine;

/// <summary>
/// The tooltip over a fighter: its life and morale, placed at a UI position in front by layer.
/// Hiding only turns its widgets off, so the tooltip can still be found to show it again.
/// </summary>
public class UiFightTips : MonoBehaviour
{
    public UILabel mLabel;

    public void Show(sTipInfo info, int layer, Vector3 pos)
    {
        // A higher layer is drawn nearer the camera.
        pos.z = -layer;
        transform.localPosition = pos;
        if (mLabel != null)
        {
            mLabel.text = "生命 " + info.mHp.ToString() + "\n气势 " + info.mMp.ToString();
        }
        ShowWidgets(true);
    }

    public void Disappear()
    {
        ShowWidgets(false);
    }

    private void ShowWidgets(bool bShow)
    {
        foreach (UIWidget widget in GetComponentsInChildren<UIWidget>())
        {
            widget.enabled = bShow;
        }
    }
}
