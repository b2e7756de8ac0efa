// Stand-in for NGUI's UICamera (2.0.x) with the project's g_MouseMessageProcessed addition. Nothing
// is rendered or touched; Click delivers a tap the way NGUI does.
using UnityEngine;

public class UICamera : MonoBehaviour
{
    // Project addition: set by a handler that consumed the current touch (a drag); cleared when a
    // new touch begins.
    public static bool g_MouseMessageProcessed = false;

    // A tap on go: press, release, click, each sent to go without requiring a receiver.
    public static void Click(GameObject go)
    {
        g_MouseMessageProcessed = false;
        go.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
        go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
    }
}
