// Stands in for the Unity engine's AudioClip: a blank asset, nothing is played.
namespace UnityEngine
{
    public class AudioClip : Object
    {
    }
}
