/*
 * Passes scroll-wheel amounts to the chat window's slider, looking up the "uichat" window on first
 * use.
 */
using UnityEngine;
using ObneTra;

public class NGUIScrollEvt : MonoBehaviour 
{
    public GameObject objSlider;

    initChatUI mScript;

    void OnScroll(float val)
    {
        if (mScript == null)
        {
            mScript = UIManager.Instance.getwindowui("uichat") as initChatUI;
        }
        mScript.OnChangeSlider(val);
    }
}
