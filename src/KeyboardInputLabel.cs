using UnityEngine;

/// <summary>
/// Text entry on a label: a click opens the on-screen keyboard and the label shows what is typed,
/// cut to mMaxLength characters (0 = no limit), until the keyboard is done.
/// </summary>
public class KeyboardInputLabel : MonoBehaviour
{
    public int mMaxLength;

    private UILabel mLabel;
    private TouchScreenKeyboard mKeyboard;

    void Awake()
    {
        mLabel = GetComponent<UILabel>();
    }

    void OnClick()
    {
        mKeyboard = TouchScreenKeyboard.Open(string.Empty, TouchScreenKeyboardType.Default);
    }

    void Update()
    {
        if (mKeyboard == null)
        {
            return;
        }
        string text = mKeyboard.text;
        if (mMaxLength > 0 && text.Length > mMaxLength)
        {
            text = text.Substring(0, mMaxLength);
        }
        mLabel.text = text;
        if (mKeyboard.done)
        {
            mKeyboard = null;
        }
    }
}
