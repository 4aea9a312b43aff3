// Stands in for NGUI's UISlicedSprite: a nine-sliced sprite; as a value holder it is a UISprite.
public class UISlicedSprite : UISprite
{
}
