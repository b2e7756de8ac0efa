using UnityEngine;

/// <summary>
/// The mouse cursor picture ("Normal", "Enemy", "Npc", "Rotate") on the cursor sprite. The cursor
/// object comes from InitGame's cursor prefab; without one it is made on first use.
/// </summary>
public class UICursor : MonoBehaviour
{
    public UISprite mSprite;

    private static UICursor m_self = null;

    public static UICursor Instance
    {
        get
        {
            if (m_self == null)
            {
                GameObject go = new GameObject("UICursor");
                DontDestroyOnLoad(go);
                m_self = go.AddComponent<UICursor>();
            }
            return m_self;
        }
    }

    void Awake()
    {
        m_self = this;
    }

    public void ShowCursor(string cursorName)
    {
        if (mSprite != null)
        {
            mSprite.spriteName = cursorName;
        }
    }

    /// <summary>
    /// Back to the normal cursor (a new map was entered).
    /// </summary>
    public void Clear()
    {
        ShowCursor("Normal");
    }
}
