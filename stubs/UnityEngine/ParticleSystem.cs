// Stands in for the Unity engine's ParticleSystem as a plain value holder: nothing is emitted.
namespace UnityEngine
{
    public class ParticleSystem : Component
    {
        public float startSize = 1f;
        public bool enableEmission = true;
        public void Play(bool withChildren)
        {
        }
    }
}
