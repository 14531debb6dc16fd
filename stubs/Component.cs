// Stand-in for Unity's Component and Transform: every component belongs to one GameObject, and every
// GameObject has a Transform, which holds its parent and its rotation.
namespace UnityEngine
{
    public class Component
    {
        public GameObject gameObject { get; internal set; }
    }

    public class Transform : Component
    {
        /// <summary>Degrees about each axis, each kept within 0 to 360.</summary>
        public Vector3 eulerAngles { get; private set; }

        public void SetParent(Transform parent) => gameObject.SetParent(parent?.gameObject);

        public void Rotate(float xAngle, float yAngle, float zAngle)
        {
            eulerAngles = new Vector3(Wrap(eulerAngles.x + xAngle), Wrap(eulerAngles.y + yAngle), Wrap(eulerAngles.z + zAngle));
        }

        private static float Wrap(float degrees)
        {
            float wrapped = degrees % 360f;
            return wrapped < 0f ? wrapped + 360f : wrapped;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }
    }
}
