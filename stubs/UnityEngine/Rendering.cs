// Stands in for the Unity engine's rendering types as plain value holders: Renderer, LineRenderer, Material, Shader,
// Texture, Texture2D, Camera, Gizmos. Nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Renderer : Component
    {
        Material[] m_Materials = new Material[] { new Material((Shader)null) };
        bool m_OwnMaterial;

        // Like Unity, the first read gives this renderer its own copy of the shared material.
        public Material material
        {
            get
            {
                if (!m_OwnMaterial && m_Materials[0] != null)
                {
                    m_Materials[0] = new Material(m_Materials[0]);
                    m_OwnMaterial = true;
                }
                return m_Materials[0];
            }
            set
            {
                m_Materials[0] = value;
                m_OwnMaterial = true;
            }
        }

        public Material sharedMaterial
        {
            get { return m_Materials[0]; }
            set
            {
                m_Materials[0] = value;
                m_OwnMaterial = false;
            }
        }

        public Material[] sharedMaterials
        {
            get { return (Material[])m_Materials.Clone(); }
            set
            {
                m_Materials = value.Length > 0 ? (Material[])value.Clone() : new Material[] { null };
                m_OwnMaterial = false;
            }
        }
    }

    public class LineRenderer : Renderer
    {
        readonly Dictionary<int, Vector3> m_Positions = new Dictionary<int, Vector3>();

        public void SetPosition(int index, Vector3 position)
        {
            m_Positions[index] = position;
        }
    }

    public class Shader : Object
    {
        static readonly Dictionary<string, int> s_Ids = new Dictionary<string, int>();

        public static Shader Find(string name)
        {
            Shader s = new Shader();
            s.name = name;
            return s;
        }

        public static int PropertyToID(string name)
        {
            int id;
            if (!s_Ids.TryGetValue(name, out id))
            {
                id = s_Ids.Count + 1;
                s_Ids[name] = id;
            }
            return id;
        }
    }

    public class Material : Object
    {
        readonly Dictionary<string, Texture> m_Textures = new Dictionary<string, Texture>();
        readonly Dictionary<int, float> m_Floats = new Dictionary<int, float>();
        readonly Dictionary<string, Vector2> m_Offsets = new Dictionary<string, Vector2>();
        readonly Dictionary<string, Vector2> m_Scales = new Dictionary<string, Vector2>();

        public Shader shader;

        public Material(Shader shader)
        {
            this.shader = shader;
        }

        public Material(Material source)
        {
            shader = source.shader;
            name = source.name;
            foreach (KeyValuePair<string, Texture> kv in source.m_Textures)
                m_Textures[kv.Key] = kv.Value;
            foreach (KeyValuePair<int, float> kv in source.m_Floats)
                m_Floats[kv.Key] = kv.Value;
            foreach (KeyValuePair<string, Vector2> kv in source.m_Offsets)
                m_Offsets[kv.Key] = kv.Value;
            foreach (KeyValuePair<string, Vector2> kv in source.m_Scales)
                m_Scales[kv.Key] = kv.Value;
        }

        Material() : this((Shader)null)
        {
        }

        public Texture mainTexture
        {
            get { return GetTexture("_MainTex"); }
            set { SetTexture("_MainTex", value); }
        }

        public Texture GetTexture(string name)
        {
            Texture t;
            m_Textures.TryGetValue(name, out t);
            return t;
        }

        public void SetTexture(string name, Texture value)
        {
            m_Textures[name] = value;
        }

        public void SetFloat(int nameID, float value)
        {
            m_Floats[nameID] = value;
        }

        public void SetFloat(string name, float value)
        {
            m_Floats[Shader.PropertyToID(name)] = value;
        }

        public void SetTextureOffset(string name, Vector2 value)
        {
            m_Offsets[name] = value;
        }

        public Vector2 GetTextureOffset(string name)
        {
            Vector2 v;
            return m_Offsets.TryGetValue(name, out v) ? v : new Vector2(0f, 0f);
        }

        public void SetTextureScale(string name, Vector2 value)
        {
            m_Scales[name] = value;
        }
    }

    public class Texture : Object
    {
    }

    public class Texture2D : Texture
    {
    }

    public class Camera : Behaviour
    {
        public float depth;
    }

    public static class Gizmos
    {
        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }
}
