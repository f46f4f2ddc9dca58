// Stand-in for the Unity engine's physics (UnityEngine.Physics, colliders, rigidbodies), written
// from what src/ calls. Every enabled collider of an active object is a box at its object's world
// position, as large as its world scale; nothing is pushed apart.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
    }

    public class MeshCollider : Collider
    {
    }

    public class CapsuleCollider : Collider
    {
    }

    public class Rigidbody : Component
    {
        /// <summary>
        /// No gravity or drag acts here, since Physics.Step only adds velocity times the fixed
        /// step; Unity by default also pulls a Rigidbody down under gravity.
        /// </summary>
        public Vector3 velocity;

        public Vector3 position => transform.position;
        /// <summary>
        /// Sets the position at once, whereas Unity's Rigidbody.MovePosition applies it during the
        /// next physics step.
        /// </summary>
        public void MovePosition(Vector3 position) => transform.position = position;
    }

    public class Collision
    {
        public GameObject gameObject;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Transform transform;
    }

    public struct LayerMask
    {
        static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "Player", "Wall" };
        public int value;

        public static implicit operator int(LayerMask mask) => mask.value;
        public static implicit operator LayerMask(int value) => new LayerMask { value = value };
        public static int NameToLayer(string layerName) => Array.IndexOf(layers, layerName);
        /// <summary>
        /// A name not in the table gives 1 &lt;&lt; -1, the top bit, here; Unity's GetMask leaves
        /// unknown names out.
        /// </summary>
        public static int GetMask(params string[] layerNames) => layerNames.Sum(n => 1 << NameToLayer(n));
    }

    public static class Physics
    {
        internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static IEnumerable<Collider> Colliders(int layerMask) => Engine.Live().Where(o => (layerMask & 1 << o.layer) != 0).SelectMany(o => o.components.OfType<Collider>()).Where(c => c.enabled);

        static void Box(Collider collider, out Vector3 min, out Vector3 max)
        {
            Vector3 size = collider.transform.lossyScale;
            Vector3 half = new Vector3(MathF.Abs(size.x), MathF.Abs(size.y), MathF.Abs(size.z)) * 0.5f;
            min = collider.transform.position - half;
            max = collider.transform.position + half;
        }

        /// <summary>
        /// The default mask here is -1, which covers every layer, whereas Unity's default skips the
        /// Ignore Raycast layer.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) => Raycast(origin, direction, out hitInfo, Mathf.Infinity, -1);

        /// <summary>
        /// The nearest box that the ray meets within maxDistance; a box that the ray starts
        /// inside is passed over.
        /// </summary>
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            Vector3 along = direction.normalized;
            bool hit = false;
            foreach (Collider collider in Colliders(layerMask))
            {
                Box(collider, out Vector3 min, out Vector3 max);
                float near = 0, far = maxDistance;
                bool inside = true;
                for (int axis = 0; axis < 3; axis++)
                {
                    inside &= origin[axis] > min[axis] && origin[axis] < max[axis];
                    float first = (min[axis] - origin[axis]) / along[axis], second = (max[axis] - origin[axis]) / along[axis];
                    if (along[axis] == 0)
                    {
                        // Parallel to this axis: the ray misses unless it runs between the faces.
                        first = origin[axis] < min[axis] || origin[axis] > max[axis] ? float.PositiveInfinity : float.NegativeInfinity;
                        second = float.PositiveInfinity;
                    }
                    near = MathF.Max(near, MathF.Min(first, second));
                    far = MathF.Min(far, MathF.Max(first, second));
                }
                if (!inside && near <= far)
                {
                    maxDistance = near;
                    hitInfo = new RaycastHit { point = origin + along * near, transform = collider.transform };
                    hit = true;
                }
            }
            return hit;
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
        {
            return Colliders(layerMask).Where(collider =>
            {
                Box(collider, out Vector3 min, out Vector3 max);
                Vector3 closest = new Vector3(Mathf.Clamp(position.x, min.x, max.x), Mathf.Clamp(position.y, min.y, max.y), Mathf.Clamp(position.z, min.z, max.z));
                return Vector3.Distance(closest, position) <= radius;
            }).ToArray();
        }

        /// <summary>
        /// Moves the rigidbodies by their velocity, then tells the scripts of both objects of a
        /// pair that starts to overlap: OnTriggerEnter if either is a trigger, else OnCollisionEnter,
        /// then OnCollisionStay each step while they touch.
        /// </summary>
        internal static void Step()
        {
            foreach (Rigidbody body in Engine.Live().SelectMany(o => o.components.OfType<Rigidbody>()).Where(b => b.velocity != new Vector3()).ToList())
            {
                body.transform.position += body.velocity * Time.fixedDeltaTime;
            }
            List<Collider> colliders = Colliders(-1).ToList();
            var mins = new Vector3[colliders.Count];
            var maxes = new Vector3[colliders.Count];
            for (int i = 0; i < colliders.Count; i++)
            {
                Box(colliders[i], out mins[i], out maxes[i]);
            }
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < colliders.Count; i++)
            {
                for (int j = i + 1; j < colliders.Count; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Vector3 minA = mins[i], maxA = maxes[i], minB = mins[j], maxB = maxes[j];
                    if (Enumerable.Range(0, 3).Any(axis => minA[axis] >= maxB[axis] || minB[axis] >= maxA[axis]))
                    {
                        continue;
                    }
                    now.Add((a, b));
                    bool entered = !touching.Contains((a, b));
                    // Contacts are reported here even if neither object has a Rigidbody, and this
                    // step sends no OnTriggerStay, OnTriggerExit or OnCollisionExit; Unity needs a
                    // Rigidbody on one side and sends all three.
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (entered)
                        {
                            Tell(a, "OnTriggerEnter", b);
                            Tell(b, "OnTriggerEnter", a);
                        }
                    }
                    else
                    {
                        string message = entered ? "OnCollisionEnter" : "OnCollisionStay";
                        Tell(a, message, new Collision { gameObject = b.gameObject });
                        Tell(b, message, new Collision { gameObject = a.gameObject });
                    }
                }
            }
            touching = now;
        }

        static void Tell(Collider collider, string message, object other)
        {
            foreach (MonoBehaviour script in collider.gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Send(script, message, other);
            }
        }
    }
}
