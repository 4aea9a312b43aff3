/// <summary>
/// What a SpriteConfig names: a sprite of an atlas or an animated sprite's clip.
/// </summary>
public enum SpriteType
{
    Sprite,
    Animation
}
