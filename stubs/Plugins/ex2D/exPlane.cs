// Stand-in for ex2D's exPlane (v1): the base of a 2D sprite plane; holds its anchor and the camera
// it is drawn for.
using UnityEngine;

public class exPlane : MonoBehaviour
{
    public enum Anchor
    {
        TopLeft,
        TopCenter,
        TopRight,
        MidLeft,
        MidCenter,
        MidRight,
        BotLeft,
        BotCenter,
        BotRight,
    }

    public Anchor anchor = Anchor.MidCenter;
    public Camera renderCamera;
}
