/*
 * Plays a randomly chosen clip from clipName once, waits waitTime seconds after it ends, then
 * picks again with no end; the tk2d completion callback set in Awake starts each wait as a
 * coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimRandomPlayer : MonoBehaviour
{
    public tk2dAnimatedSprite animSprite;
    public string[] clipName;
    public float waitTime;

    public int frameRate;

    void Awake()
    {
        animSprite.animationCompleteDelegate = AnimationCompleteDelegate;
        playRandom();
    }

    void playRandom()
    {
        // With no names, nothing plays, so no completion callback ever restarts the loop.
        if(clipName.Length > 0)
        {
            int playClip = Random.Range(0, clipName.Length);
            animSprite.Play(clipName[playClip]);
            animSprite.CurrentClip.wrapMode = tk2dSpriteAnimationClip.WrapMode.Once;
        }
    }

    void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId)
    {
        StartCoroutine(NextAnim());
    }

    System.Collections.IEnumerator NextAnim()
    {
        yield return new WaitForSeconds(waitTime);
        playRandom();
    }
}
