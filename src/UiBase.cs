using UnityEngine;
using ObneTra;

/// <summary>
/// Base of every window script, on the root of the window's bundle. UIManager shows the window and
/// calls OpenWindow, and calls CloseWindow before it hides it. Child buttons report to the window
/// through OnGetChildrenMessage(GameObject) (see MobUIClickButton).
/// </summary>
public class UiBase : MonoBehaviour
{
    public UIFont mFont;

    /// <summary>
    /// The window's root object, which the window moves or animates as a whole.
    /// </summary>
    public GameObject ui
    {
        get { return gameObject; }
    }

    public bool visible
    {
        get { return gameObject.active; }
    }

    /// <summary>
    /// Runs after the window is shown. Tells the guide the window is open, unless the window
    /// posts that itself once its content is built.
    /// </summary>
    public virtual void OpenWindow()
    {
        if (canPostOpenEvent())
        {
            PostOpenEvent();
        }
    }

    public virtual void CloseWindow()
    {
    }

    public virtual bool canPostOpenEvent()
    {
        return true;
    }

    protected void PostOpenEvent()
    {
        GuidProcesser.instance.PostEvent(GuidProcesser.GuidEventType.ui_openfinish, name, gameObject);
    }
}
