using UnityEngine;

/// <summary>
/// A row of stars showing a hero's star value: the first ones lit, the rest dark.
/// </summary>
public class StarInfo : MonoBehaviour
{
    public UISprite[] stars;
    public string litSprite = "StarOn";
    public string darkSprite = "StarOff";

    public void Init(int star)
    {
        for (int i = 0; i < stars.Length; i++)
        {
            stars[i].spriteName = i < star ? litSprite : darkSprite;
        }
    }
}
