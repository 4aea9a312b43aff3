// Stands in for 2D Toolkit's tk2dAnimatedSprite: plays clips of an animation library, frame by frame in game
// time. A Once clip stops on its last frame and calls animationCompleteDelegate; a Loop clip wraps.
// The libraries are art and not here: every sprite shares one blank library, which holds a blank clip for
// every name asked for (so a clip id names the same clip on every sprite, as the game's clip-id cache
// expects).
using System.Collections.Generic;
using UnityEngine;

public class tk2dAnimatedSprite : tk2dSprite
{
    public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);

    // Frames in a blank clip.
    const int k_BlankFrames = 8;

    static readonly List<tk2dSpriteAnimationClip> s_Clips = new List<tk2dSpriteAnimationClip>();
    static readonly Dictionary<string, int> s_ClipIds = new Dictionary<string, int>();

    public int clipId;
    public AnimationCompleteDelegate animationCompleteDelegate;

    tk2dSpriteAnimationClip mCurrentClip;
    float mClipTime;
    float mClipFps = 30f;
    int mFrame;
    bool mPlaying;

    public tk2dSpriteAnimationClip CurrentClip
    {
        get { return mCurrentClip; }
    }

    public int GetClipIdByName(string name)
    {
        if (name == null)
            return -1;
        lock (s_Clips)
        {
            int id;
            if (!s_ClipIds.TryGetValue(name, out id))
            {
                id = s_Clips.Count;
                s_Clips.Add(new tk2dSpriteAnimationClip(name, k_BlankFrames));
                s_ClipIds[name] = id;
            }
            return id;
        }
    }

    static tk2dSpriteAnimationClip ClipById(int id)
    {
        lock (s_Clips)
            return id >= 0 && id < s_Clips.Count ? s_Clips[id] : null;
    }

    // Plays the current clip from its start.
    public void Play()
    {
        Play(ClipById(clipId), 0f, ClipById(clipId) != null ? ClipById(clipId).fps : 0f);
    }

    public void Play(string name)
    {
        Play(GetClipIdByName(name));
    }

    public void Play(int id)
    {
        tk2dSpriteAnimationClip clip = ClipById(id);
        if (clip == null)
        {
            Debug.LogError("tk2dAnimatedSprite: no clip " + id);
            return;
        }
        clipId = id;
        Play(clip, 0f, clip.fps);
    }

    // Plays clip from clipStartTime seconds in, at overrideFps frames a second.
    public void Play(tk2dSpriteAnimationClip clip, float clipStartTime, float overrideFps)
    {
        if (clip == null)
            return;
        lock (s_Clips)
        {
            int id = s_Clips.IndexOf(clip);
            if (id >= 0)
                clipId = id;
        }
        mCurrentClip = clip;
        mClipFps = overrideFps;
        mClipTime = clipStartTime * overrideFps;
        mFrame = FrameAt(mClipTime);
        mPlaying = true;
    }

    public void Stop()
    {
        mPlaying = false;
    }

    // Shows frame number frame of the current clip (wrapping past its end) without playing.
    public void SetFrame(int frame)
    {
        if (mCurrentClip == null)
            mCurrentClip = ClipById(clipId);
        if (mCurrentClip == null || mCurrentClip.m_FrameCount == 0)
            return;
        mFrame = ((frame % mCurrentClip.m_FrameCount) + mCurrentClip.m_FrameCount) % mCurrentClip.m_FrameCount;
        mClipTime = mFrame;
    }

    int FrameAt(float clipTime)
    {
        int count = mCurrentClip.m_FrameCount;
        int frame = (int)clipTime;
        if (mCurrentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop)
            return count > 0 ? frame % count : 0;
        return Mathf.Min(frame, count - 1);
    }

    void Update()
    {
        if (!mPlaying || mCurrentClip == null)
            return;
        mClipTime += Time.deltaTime * mClipFps;
        if (mCurrentClip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once && mClipTime >= mCurrentClip.m_FrameCount)
        {
            mFrame = mCurrentClip.m_FrameCount - 1;
            mPlaying = false;
            if (animationCompleteDelegate != null)
                animationCompleteDelegate(this, clipId);
            return;
        }
        mFrame = FrameAt(mClipTime);
    }
}
