/*
 * Serializable entry pairing a sprite type and name with a scale.
 */
using System;
using UnityEngine;

[Serializable]
public class SpriteConfig {
    public SpriteType type;
    public string name;
    public float scale;
}
