using UnityEngine;

/// <summary>
/// Art whose resolution follows the quality setting: the avatars' sprite sheet is loaded from
/// Avatar/High or Avatar/Low.
/// </summary>
public class ResourceManager
{
    private static ResourceManager _instance;
    public static ResourceManager instance
    {
        get
        {
            if (_instance == null)
                _instance = new ResourceManager();
            return _instance;
        }
    }

    public Texture avaterTexture;

    /// <summary>
    /// (Re)loads the avatars' sheet for the quality now set.
    /// </summary>
    public void LoadAvaterTexture()
    {
        bool high = XCSaveDataManager.instance.configData.qualityFlag != 0;
        Texture texture = Resources.Load(high ? "Avatar/High" : "Avatar/Low", typeof(Texture)) as Texture;
        if (avaterTexture != null && avaterTexture != texture)
            Resources.UnloadAsset(avaterTexture);
        avaterTexture = texture;
    }
}
