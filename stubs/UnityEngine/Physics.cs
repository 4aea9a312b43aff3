// Stands in for the Unity engine's physics types as plain value holders: Rigidbody, ForceMode. Nothing moves.
namespace UnityEngine
{
    public enum ForceMode
    {
        Force = 0,
        Acceleration = 5,
        Impulse = 1,
        VelocityChange = 2
    }

    public class Rigidbody : Component
    {
        public bool isKinematic;

        public void AddForce(Vector3 force, ForceMode mode)
        {
        }
    }
}
