// Stands in for 2D Toolkit's tk2dSprite: a sprite drawn from a sprite collection, here its mesh scale
// (a negative x mirrors it). Sprite collections are art and not here.
using UnityEngine;

public class tk2dSprite : MonoBehaviour
{
    [SerializeField] Vector3 _scale = Vector3.one;

    // Scales the sprite's mesh, not its transform.
    public Vector3 scale
    {
        get { return _scale; }
        set { _scale = value; }
    }

    // Mirrors the sprite left to right.
    public void FlipX()
    {
        _scale = new Vector3(-_scale.x, _scale.y, _scale.z);
    }
}
