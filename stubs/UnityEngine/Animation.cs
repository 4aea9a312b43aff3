// Stands in for the Unity engine's animation types as plain value holders: Animation, AnimationClip, WrapMode,
// Animator, RuntimeAnimatorController, AnimationCurve, Keyframe. Clips "play" for no time.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum WrapMode
    {
        Once = 1,
        Loop = 2,
        PingPong = 4,
        Default = 0,
        ClampForever = 8
    }

    public class AnimationClip : Object
    {
        public WrapMode wrapMode;
    }

    public class Animation : Behaviour
    {
        public AnimationClip clip = new AnimationClip();

        public bool isPlaying
        {
            // Always false in this stub, whereas Unity reports true while a clip is playing.
            get { return false; }
        }

        /// <summary>
        /// Returns true even with no clip and plays nothing, unlike Unity, which returns false when
        /// the animation cannot be played.
        /// </summary>
        public bool Play()
        {
            return true;
        }
    }

    public class RuntimeAnimatorController : Object
    {
    }

    public class Animator : Behaviour
    {
        readonly Dictionary<string, int> m_Integers = new Dictionary<string, int>();

        public RuntimeAnimatorController runtimeAnimatorController;

        public void SetInteger(string name, int value)
        {
            m_Integers[name] = value;
        }
    }

    [Serializable]
    public struct Keyframe
    {
        public float time;
        public float value;

        public Keyframe(float time, float value)
        {
            this.time = time;
            this.value = value;
        }
    }

    [Serializable]
    public class AnimationCurve
    {
        public Keyframe[] keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public AnimationCurve() : this(new Keyframe[0])
        {
        }

        // Straight lines between keys, flat outside them.
        public float Evaluate(float time)
        {
            if (keys == null || keys.Length == 0)
                return 0f;
            if (time <= keys[0].time)
                return keys[0].value;
            for (int i = 1; i < keys.Length; i++)
            {
                if (time <= keys[i].time)
                {
                    Keyframe a = keys[i - 1], b = keys[i];
                    float span = b.time - a.time;
                    return span <= 0f ? b.value : a.value + (b.value - a.value) * (time - a.time) / span;
                }
            }
            return keys[keys.Length - 1].value;
        }
    }
}
