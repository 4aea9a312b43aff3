// Stands in for NGUI's UIFont: the font asset a label prints with. This NGUI build draws with a dynamic
// (TrueType, stroked) font, which is what the game asks the font for.
using UnityEngine;

public class UIFont : Object
{
    DynamicStrokeFont mDynamicFont = new DynamicStrokeFont();

    public DynamicStrokeFont dynamicFont
    {
        get { return mDynamicFont; }
    }
}
