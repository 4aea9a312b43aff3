// Stands in for the dynamic stroked font of this NGUI build: glyphs rendered from a TrueType font that covers
// CJK and Latin text. Which characters it can draw is what the game asks.
using System.Globalization;
using UnityEngine;

public class DynamicStrokeFont : Object
{
    // A full CJK TrueType font has a glyph for every assigned character of the basic plane, but none for
    // control characters, private-use codes or anything outside the basic plane (emoji and the like,
    // which reach C# as surrogate pairs).
    public bool HasCharacter(char c)
    {
        switch (char.GetUnicodeCategory(c))
        {
            case UnicodeCategory.Control:
            case UnicodeCategory.Format:
            case UnicodeCategory.Surrogate:
            case UnicodeCategory.PrivateUse:
            case UnicodeCategory.OtherNotAssigned:
                return false;
        }
        return true;
    }
}
