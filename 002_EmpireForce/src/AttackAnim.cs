/*
 * Gives a sprite a brief hit pulse: Attack scales it to 1.2 times the scale captured in Awake, and
 * a coroutine restores that scale 0.1 seconds later.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AttackAnim : MonoBehaviour
{
    private tk2dAnimatedSprite sprite;
    private Vector3 baseScale;

    public void Awake()
    {
        sprite = GetComponent<tk2dAnimatedSprite>();
        baseScale = sprite.scale;
    }
    public void Attack()
    {
        // The scale is computed from baseScale, so overlapping calls never compound the growth.
        sprite.scale = baseScale * 1.2F;
        StartCoroutine(WaitAndReset());
    }

    IEnumerator WaitAndReset()
    {
        yield return new WaitForSeconds(0.1F);
        sprite.scale = baseScale;
    }
}
