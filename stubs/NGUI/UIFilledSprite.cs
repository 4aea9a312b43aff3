// Stands in for NGUI's UIFilledSprite: a sprite drawn up to its fill amount; as a value holder it is a UISprite.
public class UIFilledSprite : UISprite
{
}
