// Stand-in for Unity's physics (Collider, BoxCollider, CharacterController, Rigidbody, Collision,
// RaycastHit, Physics.Raycast): axis-aligned boxes centred on their objects. Raycasts meet solid
// colliders only (triggers are not hit) and pass by a collider the ray starts inside.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool isTrigger;

        internal virtual Vector3 Size { get { return Vector3.one; } }

        internal static bool Overlap(Collider a, Vector3 aCentre, Collider b)
        {
            Vector3 d = aCentre - b.transform.position, reach = (a.Size + b.Size) / 2;
            return Math.Abs(d.x) < reach.x - 1e-4f && Math.Abs(d.y) < reach.y - 1e-4f && Math.Abs(d.z) < reach.z - 1e-4f;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override Vector3 Size { get { return size; } }
    }

    public class CharacterController : Collider
    {
        public float radius = 0.5f;
        public float height = 2f;

        internal override Vector3 Size { get { return new Vector3(2 * radius, height, 2 * radius); } }

        // Does not move into a solid collider it is not already touching.
        public void Move(Vector3 motion)
        {
            // Unity's CharacterController.Move slides along whatever it hits. This stub drops the
            // whole motion when the target would overlap a solid collider, so the object stays put
            // with no partial step and no slide.
            Vector3 target = transform.position + motion;
            foreach (Collider other in EngineHost.Solids())
                if (other.gameObject != gameObject && Overlap(this, target, other) && !Overlap(this, transform.position, other))
                    return;
            transform.position = target;
        }
    }

    /// <summary>
    /// Unity's Rigidbody carries mass, velocity and forces and is moved by the physics engine. This
    /// one has an empty body and does nothing.
    /// </summary>
    public class Rigidbody : Component
    {
    }

    public class Collision
    {
        public Collider collider;
    }

    public struct RaycastHit
    {
        public float distance;
        public Transform transform;
    }

    public static class Physics
    {
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit { distance = float.PositiveInfinity };
            foreach (Collider c in EngineHost.Solids())
            {
                Vector3 centre = c.transform.position, half = c.Size / 2;
                float near = 0, far = float.PositiveInfinity;
                bool inside = true;
                for (int i = 0; i < 3 && near <= far; i++)
                {
                    float min = centre[i] - half[i], max = centre[i] + half[i];
                    inside &= origin[i] > min && origin[i] < max;
                    if (Math.Abs(direction[i]) < 1e-9f)
                    {
                        if (origin[i] < min || origin[i] > max)
                            near = float.PositiveInfinity;
                        continue;
                    }
                    float t1 = (min - origin[i]) / direction[i], t2 = (max - origin[i]) / direction[i];
                    near = Math.Max(near, Math.Min(t1, t2));
                    far = Math.Min(far, Math.Max(t1, t2));
                }
                if (!inside && near <= far && near < hitInfo.distance)
                    hitInfo = new RaycastHit { distance = near * direction.magnitude, transform = c.transform };
            }
            return hitInfo.transform != null;
        }
    }
}
