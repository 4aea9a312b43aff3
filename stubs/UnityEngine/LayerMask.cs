// Stands in for the Unity engine's LayerMask: layer names to numbers. The built-in layers have their fixed
// numbers; the project's own layers (the Tags and Layers settings, not here) get the free user numbers
// from 8 up, in the order they are first named.
using System.Collections.Generic;

namespace UnityEngine
{
    public struct LayerMask
    {
        static readonly Dictionary<string, int> s_Layers = new Dictionary<string, int>
        {
            { "Default", 0 }, { "TransparentFX", 1 }, { "Ignore Raycast", 2 }, { "Water", 4 }, { "UI", 5 }
        };
        static int s_NextUserLayer = 8;

        public static int NameToLayer(string layerName)
        {
            if (string.IsNullOrEmpty(layerName))
                return -1;
            int layer;
            lock (s_Layers)
            {
                if (!s_Layers.TryGetValue(layerName, out layer))
                {
                    if (s_NextUserLayer > 31)
                        return -1;
                    layer = s_NextUserLayer++;
                    s_Layers[layerName] = layer;
                }
            }
            return layer;
        }
    }
}
