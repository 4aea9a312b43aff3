// Stands in for NGUI's UILabel: a widget printing text with a font, here a value holder for the text that
// also measures it (relativeSize) the way a dynamic font would lay it out.
using System;
using System.Text;
using UnityEngine;

public class UILabel : UIWidget
{
    [SerializeField] UIFont mFont;
    [SerializeField] string mText = "";
    // Wrap width in pixels; 0 never wraps (set in the Inspector).
    [SerializeField] int mLineWidth;

    public UIFont font
    {
        get { return mFont; }
        set
        {
            if (mFont != value)
            {
                mFont = value;
                m_Changed = true;
            }
        }
    }

    // Never null: like NGUI, null or empty reads back as "".
    public string text
    {
        get { return mText; }
        set
        {
            if (string.IsNullOrEmpty(value))
                value = "";
            if (mText != value)
            {
                mText = value;
                m_Changed = true;
            }
        }
    }

    // Size of the printed text in font-size units (the label's local scale is the font size in pixels):
    // x is the widest line, y the number of lines after wrapping. A CJK character is one unit wide, any
    // other character half a unit; [rrggbb] and [-] colour codes print nothing.
    public Vector2 relativeSize
    {
        get
        {
            string printed = StripColorCodes(mText);
            float scale = Mathf.Abs(transform.localScale.x);
            float wrap = mLineWidth > 0 && scale > 0f ? mLineWidth / scale : 0f;
            float widest = 0f;
            int lines = 0;
            string[] paragraphs = printed.Split('\n');
            for (int p = 0; p < paragraphs.Length; p++)
            {
                float x = 0f;
                lines++;
                string line = paragraphs[p];
                for (int i = 0; i < line.Length; i++)
                {
                    float w = CharWidth(line[i]);
                    if (wrap > 0f && x > 0f && x + w > wrap)
                    {
                        widest = Mathf.Max(widest, x);
                        x = 0f;
                        lines++;
                    }
                    x += w;
                }
                widest = Mathf.Max(widest, x);
            }
            return new Vector2(widest, lines);
        }
    }

    static float CharWidth(char c)
    {
        if (c >= 0x2E80 && c <= 0x9FFF || c >= 0xAC00 && c <= 0xD7AF || c >= 0xF900 && c <= 0xFAFF || c >= 0xFF00 && c <= 0xFF60)
            return 1f;
        return 0.5f;
    }

    static string StripColorCodes(string text)
    {
        if (text.IndexOf('[') < 0)
            return text;
        StringBuilder sb = new StringBuilder(text.Length);
        for (int i = 0; i < text.Length; i++)
        {
            if (text[i] == '[')
            {
                if (i + 2 < text.Length && text[i + 1] == '-' && text[i + 2] == ']')
                {
                    i += 2;
                    continue;
                }
                if (i + 7 < text.Length && text[i + 7] == ']' && IsHex(text, i + 1, 6))
                {
                    i += 7;
                    continue;
                }
            }
            sb.Append(text[i]);
        }
        return sb.ToString();
    }

    static bool IsHex(string s, int start, int count)
    {
        for (int i = start; i < start + count; i++)
            if (!Uri.IsHexDigit(s[i]))
                return false;
        return true;
    }
}
