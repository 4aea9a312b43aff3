// Stands in for the Unity engine's colliders as plain value holders: Collider, BoxCollider. Nothing collides.
namespace UnityEngine
{
    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;
    }
}
