using UnityEngine;

/// <summary>
/// Small label effects.
/// </summary>
public class UIAnimManger
{
    private const float FLASH_TIME = 1.0f;

    private static UIAnimManger m_self = null;

    public static UIAnimManger Instance
    {
        get
        {
            if (m_self == null)
            {
                m_self = new UIAnimManger();
            }
            return m_self;
        }
    }

    /// <summary>
    /// Sets the label's text and flashes it: it starts in flashColor and fades back to normalColor.
    /// </summary>
    public void FlashLabel(GameObject label, string text, Color flashColor, Color32 normalColor)
    {
        label.GetComponent<UILabel>().text = text;
        TweenColor tween = label.GetComponent<TweenColor>();
        if (tween == null)
        {
            tween = label.AddComponent<TweenColor>();
        }
        tween.from = flashColor;
        tween.to = normalColor;
        tween.duration = FLASH_TIME;
        tween.Reset();
        tween.Play(true);
    }
}
