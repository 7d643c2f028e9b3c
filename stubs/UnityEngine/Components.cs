// Stand-in for the Unity engine's built-in components (Rigidbody, Collider, BoxCollider, Camera,
// Canvas, UI.Image, ParticleSystem, AudioSource, AudioClip, AudioListener, MeshRenderer) and a plain
// physics step: velocity moves a body, drag slows it, a kinematic body holds, and colliders that come
// into contact get OnCollisionEnter or OnTriggerEnter. Nothing is rendered and no sound is heard.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;
        public float drag;
        public float angularDrag = 0.05f;
        public float mass = 1f;
        public bool isKinematic;

        public void AddTorque(Vector3 torque)
        {
            // Divides by mass and takes no account of the body's shape, where Unity divides by the
            // inertia tensor. The cap of 7 matches Unity's default maxAngularVelocity.
            angularVelocity += torque / mass * Time.deltaTime;
            if (angularVelocity.magnitude > 7f) angularVelocity = angularVelocity.normalized * 7f;
        }
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;

        public Rigidbody attachedRigidbody { get { return GetComponentInParent<Rigidbody>(); } }

        /// <summary>
        /// Any collider other than a BoxCollider has no extent here and is a single point at its
        /// transform.
        /// </summary>
        internal virtual void WorldBounds(out Vector3 min, out Vector3 max) { min = max = transform.position; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override void WorldBounds(out Vector3 min, out Vector3 max)
        {
            Quaternion r = transform.rotation;
            Vector3 c = transform.position + r * center;
            // Uses the axis-aligned box around the rotated box, with transform scale not applied.
            // Rotated boxes can therefore touch here where Unity's oriented, scaled boxes would
            // not, and the reverse.
            Vector3 e = Abs(r * new Vector3(size.x * 0.5f, 0, 0)) + Abs(r * new Vector3(0, size.y * 0.5f, 0)) + Abs(r * new Vector3(0, 0, size.z * 0.5f));
            min = c - e;
            max = c + e;
        }

        static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }
    }

    public struct ContactPoint
    {
        public Vector3 point;
        public Collider thisCollider;
        public Collider otherCollider;
    }

    public class Collision
    {
        public Vector3 relativeVelocity;
        public ContactPoint[] contacts;
        public GameObject gameObject;
        public Collider collider;
        public Transform transform { get { return gameObject.transform; } }
    }

    internal static class PhysicsWorld
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        internal static void Clear() { touching.Clear(); }

        static GameObject Receiver(Collider c, Rigidbody body) { return body != null ? body.gameObject : c.gameObject; }

        /// <summary>
        /// No gravity is applied and touching bodies are never pushed apart, unlike Unity. Only the
        /// Enter messages are sent: there is no OnCollisionStay, OnCollisionExit or OnTriggerExit.
        /// </summary>
        internal static void Simulate(float dt)
        {
            List<Component> live = Engine.objects.Where(go => !go.destroyed && go.activeInHierarchy).SelectMany(go => go.components).ToList();
            foreach (Rigidbody body in live.OfType<Rigidbody>().Where(b => !b.isKinematic))
            {
                body.transform.position += body.velocity * dt;
                if (body.angularVelocity.sqrMagnitude > 0f)
                {
                    body.transform.rotation = Quaternion.AngleAxis(body.angularVelocity.magnitude * dt * Mathf.Rad2Deg, body.angularVelocity) * body.transform.rotation;
                }
                body.velocity *= Mathf.Clamp01(1f - body.drag * dt);
                body.angularVelocity *= Mathf.Clamp01(1f - body.angularDrag * dt);
            }

            Collider[] colliders = live.OfType<Collider>().Where(c => c.enabled).ToArray();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            Dictionary<(GameObject, GameObject), List<(Collider, Collider, Vector3)>> hits = new Dictionary<(GameObject, GameObject), List<(Collider, Collider, Vector3)>>();
            for (int i = 0; i < colliders.Length; i++)
            {
                for (int j = i + 1; j < colliders.Length; j++)
                {
                    Collider a = colliders[i], b = colliders[j];
                    Rigidbody bodyA = a.attachedRigidbody, bodyB = b.attachedRigidbody;
                    Vector3 point;
                    if ((bodyA == null && bodyB == null) || (bodyA != null && bodyA == bodyB) || !Overlap(a, b, out point)) continue;
                    now.Add((a, b));
                    if (a.isTrigger || b.isTrigger)
                    {
                        if (touching.Contains((a, b))) continue;
                        Engine.Send(Receiver(a, bodyA), "OnTriggerEnter", b);
                        Engine.Send(Receiver(b, bodyB), "OnTriggerEnter", a);
                        continue;
                    }
                    (GameObject, GameObject) key = (Receiver(a, bodyA), Receiver(b, bodyB));
                    if (!hits.ContainsKey(key)) hits[key] = new List<(Collider, Collider, Vector3)>();
                    hits[key].Add((a, b, point));
                }
            }
            // One OnCollisionEnter a side for each pair of bodies that was not touching before.
            foreach (KeyValuePair<(GameObject, GameObject), List<(Collider, Collider, Vector3)>> hit in hits)
            {
                if (hit.Value.Any(pair => touching.Contains((pair.Item1, pair.Item2)))) continue;
                Collider a = hit.Value[0].Item1, b = hit.Value[0].Item2;
                Vector3 velocityA = a.attachedRigidbody != null ? a.attachedRigidbody.velocity : Vector3.zero;
                Vector3 velocityB = b.attachedRigidbody != null ? b.attachedRigidbody.velocity : Vector3.zero;
                Engine.Send(hit.Key.Item1, "OnCollisionEnter", Make(hit.Value, false, velocityA - velocityB, hit.Key.Item2));
                Engine.Send(hit.Key.Item2, "OnCollisionEnter", Make(hit.Value, true, velocityB - velocityA, hit.Key.Item1));
            }
            touching = now;
        }

        static Collision Make(List<(Collider, Collider, Vector3)> pairs, bool swap, Vector3 relativeVelocity, GameObject other)
        {
            ContactPoint[] contacts = pairs.Select(p => new ContactPoint
            {
                thisCollider = swap ? p.Item2 : p.Item1,
                otherCollider = swap ? p.Item1 : p.Item2,
                point = p.Item3,
            }).ToArray();
            return new Collision { relativeVelocity = relativeVelocity, contacts = contacts, gameObject = other, collider = contacts[0].otherCollider };
        }

        // Whether the two boxes overlap; the contact point is the middle of their overlap.
        static bool Overlap(Collider a, Collider b, out Vector3 point)
        {
            Vector3 minA, maxA, minB, maxB;
            a.WorldBounds(out minA, out maxA);
            b.WorldBounds(out minB, out maxB);
            Vector3 low = new Vector3(Mathf.Max(minA.x, minB.x), Mathf.Max(minA.y, minB.y), Mathf.Max(minA.z, minB.z));
            Vector3 high = new Vector3(Mathf.Min(maxA.x, maxB.x), Mathf.Min(maxA.y, maxB.y), Mathf.Min(maxA.z, maxB.z));
            point = (low + high) * 0.5f;
            return low.x <= high.x && low.y <= high.y && low.z <= high.z;
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>The enabled camera on an active object tagged MainCamera.</summary>
        public static Camera main { get { return Engine.MainCamera(); } }
    }

    public class Canvas : Behaviour { }

    public class MeshRenderer : Component
    {
        public bool enabled = true;
    }

    public class AudioClip : Object { }

    public static class AudioListener
    {
        public static float volume = 1f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute;
        public bool isPlaying { get; private set; }
        public int oneShotCount { get; private set; }

        /// <summary>
        /// There is no clip length here, so isPlaying stays true once set, while in Unity it turns
        /// false when a non-looping clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }

        public void PlayOneShot(AudioClip oneShot) { oneShotCount++; }
    }

    public class ParticleSystem : Component
    {
        float emissionRate;

        public bool isPlaying { get; private set; }

        public EmissionModule emission { get { return new EmissionModule(this); } }

        public void Play() { isPlaying = true; }

        public void Stop() { isPlaying = false; }

        /// <summary>No particles are simulated here, so there are none to clear.</summary>
        public void Clear() { }

        public struct EmissionModule
        {
            readonly ParticleSystem system;

            internal EmissionModule(ParticleSystem system) { this.system = system; }

            public MinMaxCurve rate
            {
                get { return new MinMaxCurve(system.emissionRate); }
                set { system.emissionRate = value.constant; }
            }
        }

        public struct MinMaxCurve
        {
            public float constant;

            public MinMaxCurve(float constant) { this.constant = constant; }
        }
    }
}

namespace UnityEngine.UI
{
    public class Image : Behaviour
    {
        public float fillAmount = 1f;
        public Color color = Color.white;
    }
}
