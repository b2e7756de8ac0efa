/*
 * Forwards presses on a role figure to mSendMsgObj as IsPress and OnSelectRole messages, and
 * passes drags up to every ancestor that has a BoxCollider.
 */
using ObneTra;

using UnityEngine;

public class MobCreateSelRole : MonoBehaviour
{
    public GameObject mSendMsgObj;

    // Event delegate triggered on press.
	private void OnPress (bool isPress)
	{
        if (isPress)
        {
            mSendMsgObj.SendMessage("IsPress", true);
            mSendMsgObj.SendMessage("OnSelectRole", gameObject);
        }
        else
        {
            mSendMsgObj.SendMessage("IsPress", false);
        }
        
	}
    private void OnDrag(Vector2 delta)
    {
        // Walks up from the parent; once UICamera marks a forwarded drag as processed, the press
        // is released, with no OnSelectRole sent, and the walk stops.
        for (Transform t = base.transform.parent; t; t = t.parent)
        {
            if (t.gameObject.GetComponent<BoxCollider>() != null)
            {
                t.gameObject.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
                if (UICamera.g_MouseMessageProcessed)
                {
                    OnPress(false);
                    break;
                }
            }
        }
    }
}
