// Stand-in for NGUI's UIFont (2.0.x) with the project's getUIFontByChar addition. There is no glyph
// data: a wide (CJK) character is one font size across, any other character half of it.
using System.Text;
using UnityEngine;

public class UIFont : MonoBehaviour
{
    private int mSize = 20;
    private int mHorizontalSpacing = 0;
    private int mVerticalSpacing = 0;

    public int size
    {
        get { return mSize; }
        set { mSize = value; }
    }

    public int horizontalSpacing
    {
        get { return mHorizontalSpacing; }
        set { mHorizontalSpacing = value; }
    }

    public int verticalSpacing
    {
        get { return mVerticalSpacing; }
        set { mVerticalSpacing = value; }
    }

    // Project addition: the font (of this font's tables) that has the character's glyph, or null.
    // Without glyph data every printable character counts as present, in table 0.
    public UIFont getUIFontByChar(char c, out int tablePos)
    {
        tablePos = 0;
        return char.IsControl(c) ? null : this;
    }

    // Width of one character, in units of the font size.
    private float Advance(char c)
    {
        return (c >= 0x2E80 ? 1f : 0.5f) + (float)mHorizontalSpacing / mSize;
    }

    // Length of an NGUI colour tag ("[rrggbb]" or "[-]") at index i, or 0.
    private static int TagLength(string text, int i)
    {
        if (text[i] != '[')
            return 0;
        if (i + 2 < text.Length && text[i + 1] == '-' && text[i + 2] == ']')
            return 3;
        if (i + 7 < text.Length && text[i + 7] == ']')
        {
            for (int k = 1; k < 7; ++k)
            {
                if (!System.Uri.IsHexDigit(text[i + k]))
                    return 0;
            }
            return 8;
        }
        return 0;
    }

    // Size of the printed text in units of the font size.
    public Vector2 CalculatePrintedSize(string text, bool encoding)
    {
        float maxWidth = 0f;
        float width = 0f;
        int lines = 1;
        for (int i = 0; i < text.Length; ++i)
        {
            int tag = encoding ? TagLength(text, i) : 0;
            if (tag > 0)
            {
                i += tag - 1;
            }
            else if (text[i] == '\n')
            {
                ++lines;
                width = 0f;
            }
            else
            {
                width += Advance(text[i]);
                if (width > maxWidth)
                    maxWidth = width;
            }
        }
        return new Vector2(maxWidth, lines * (float)(mSize + mVerticalSpacing) / mSize);
    }

    // Breaks the text into lines no wider than maxWidth (in units of the font size); without
    // multiline only the first line is kept.
    public string WrapText(string text, float maxWidth, bool multiline, bool encoding)
    {
        if (maxWidth < 1f)
            return text;
        StringBuilder sb = new StringBuilder();
        float width = 0f;
        for (int i = 0; i < text.Length; ++i)
        {
            char c = text[i];
            int tag = encoding ? TagLength(text, i) : 0;
            if (tag > 0)
            {
                sb.Append(text, i, tag);
                i += tag - 1;
                continue;
            }
            if (c != '\n' && width > 0f && width + Advance(c) > maxWidth)
            {
                if (!multiline)
                    break;
                sb.Append('\n');
                width = 0f;
            }
            if (c == '\n')
            {
                if (!multiline)
                    break;
                width = 0f;
            }
            else
            {
                width += Advance(c);
            }
            sb.Append(c);
        }
        return sb.ToString();
    }
}
