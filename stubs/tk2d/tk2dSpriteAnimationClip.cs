// Stands in for 2D Toolkit's tk2dSpriteAnimationClip: one named clip of an animation library, played at fps
// frames a second, once or looping. Its frames are art; a clip here has only their number.
using System;

[Serializable]
public class tk2dSpriteAnimationClip
{
    public enum WrapMode
    {
        Loop,
        Once = 2
    }

    public string name;
    public float fps = 30f;
    public WrapMode wrapMode = WrapMode.Loop;

    internal int m_FrameCount;

    internal tk2dSpriteAnimationClip(string name, int frameCount)
    {
        this.name = name;
        m_FrameCount = frameCount;
    }
}
