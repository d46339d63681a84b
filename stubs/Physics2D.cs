// Stand-in for Unity's 2D physics, input and camera; not the real engine. A plain, small simulation:
// bodies move by their velocity each fixed step, damped by drag; overlapping colliders send trigger and
// collision messages; a solid contact pushes the moving body out and leaves its velocity to the scripts.
// Colliders ignore rotation and scale. The screen is 1080 x 1920 pixels, 100 pixels to a world unit,
// its centre on the main camera's position.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        Vector2 v;
        internal Vector2 force;
        internal bool sleeping;
        public float drag;
        public float mass = 1f;
        public Vector2 velocity { get => v; set { v = value; sleeping = false; } }
        public void AddForce(Vector2 f) { force += f; sleeping = false; }
        public void Sleep() => sleeping = true;
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                for (Transform t = transform; t != null; t = t.parent)
                    if (t.GetComponent<Rigidbody2D>() != null) return t.GetComponent<Rigidbody2D>();
                return null;
            }
        }

        internal Vector2 Center => (Vector2)transform.position + offset;
        internal abstract bool Contains(Vector2 p);
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = Vector2.one;
        internal override bool Contains(Vector2 p) => System.Math.Abs(p.x - Center.x) <= size.x / 2 && System.Math.Abs(p.y - Center.y) <= size.y / 2;
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;
        internal override bool Contains(Vector2 p) => Vector2.Distance(p, Center) <= radius;
    }

    public struct ContactPoint2D
    {
        public Vector2 normal;
        public Vector2 point;
    }

    public class Collision2D
    {
        public ContactPoint2D[] contacts;
        public Vector2 relativeVelocity;
        public Rigidbody2D rigidbody;
        public ContactPoint2D GetContact(int index) => contacts[index];
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
    }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask m) => m.value;
        public static implicit operator LayerMask(int v) => new LayerMask { value = v };
    }

    public static class Physics2D
    {
        internal static HashSet<(Collider2D, Collider2D)> contacts = new HashSet<(Collider2D, Collider2D)>();

        static List<Collider2D> Colliders() => Object.FindObjectsOfType<Collider2D>().Where(c => c.enabled).ToList();

        /// <summary>With a zero direction, as the scripts call it: the first collider on the mask's layers that holds the point.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
            => new RaycastHit2D { collider = Colliders().FirstOrDefault(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.Contains(origin)) };

        public static Collider2D OverlapPoint(Vector2 point) => Raycast(point, Vector2.zero, Mathf.Infinity, ~0).collider;

        internal static void Simulate(float dt)
        {
            foreach (Rigidbody2D rb in Object.FindObjectsOfType<Rigidbody2D>())
            {
                if (rb.sleeping) continue;
                // This simulation applies no gravity, unlike Unity, where every body falls by
                // Physics2D.gravity times its gravity scale.
                Vector2 v = (rb.velocity + rb.force * dt / rb.mass) / (1f + dt * rb.drag);
                rb.force = Vector2.zero;
                rb.velocity = v;
                rb.transform.position += (Vector3)(v * dt);
            }

            List<Collider2D> all = Colliders();
            HashSet<(Collider2D, Collider2D)> now = new HashSet<(Collider2D, Collider2D)>();
            for (int i = 0; i < all.Count; i++)
            {
                for (int j = i + 1; j < all.Count; j++)
                {
                    Collider2D a = all[i].id < all[j].id ? all[i] : all[j], b = a == all[i] ? all[j] : all[i];
                    Rigidbody2D ra = a.attachedRigidbody, rb = b.attachedRigidbody;
                    if ((ra == null && rb == null) || ra == rb || !a.enabled || !b.enabled || !a.gameObject.activeInHierarchy || !b.gameObject.activeInHierarchy) continue;
                    if (!Overlap(a, b, out Vector2 normal, out float depth)) continue;
                    bool began = !contacts.Contains((a, b));
                    now.Add((a, b));
                    if (a.isTrigger || b.isTrigger)
                    {
                        SendPair(a, b, began ? "OnTriggerEnter2D" : "OnTriggerStay2D", null, null);
                        continue;
                    }
                    // normal points from b toward a: a moves out along it, b against it.
                    if (ra == null) rb.transform.position -= (Vector3)(normal * depth);
                    else if (rb == null) ra.transform.position += (Vector3)(normal * depth);
                    else { ra.transform.position += (Vector3)(normal * depth / 2); rb.transform.position -= (Vector3)(normal * depth / 2); }
                    // Only OnCollisionEnter2D is sent in this stub. Unity also sends
                    // OnCollisionStay2D while contact lasts and OnCollisionExit2D when it ends.
                    if (!began) continue;
                    Vector2 va = ra == null ? Vector2.zero : ra.velocity, vb = rb == null ? Vector2.zero : rb.velocity;
                    // For a box collider, this point is the box's centre, whereas Unity reports a
                    // point on the touching surfaces.
                    Vector2 point = a.Center - normal * (a is CircleCollider2D ca ? ca.radius : 0f);
                    SendPair(a, b, "OnCollisionEnter2D",
                        new Collision2D { contacts = new[] { new ContactPoint2D { normal = normal, point = point } }, relativeVelocity = vb - va, rigidbody = rb },
                        new Collision2D { contacts = new[] { new ContactPoint2D { normal = -normal, point = point } }, relativeVelocity = va - vb, rigidbody = ra });
                }
            }
            foreach ((Collider2D a, Collider2D b) in contacts.Where(p => !now.Contains(p)).ToList())
            {
                if ((a.isTrigger || b.isTrigger) && a.Alive && b.Alive) SendPair(a, b, "OnTriggerExit2D", null, null);
            }
            contacts = now;

            if (Input.GetMouseButtonDown(0) && Camera.main != null)
            {
                Collider2D hit = OverlapPoint(Camera.main.ScreenToWorldPoint(Input.mousePosition));
                if (hit != null) Engine.SendToObject(hit.gameObject, "OnMouseDown");
            }
        }

        // Trigger messages carry the other collider, collision messages their Collision2D; each goes to the
        // collider's object and to its body's object.
        static void SendPair(Collider2D a, Collider2D b, string message, Collision2D toA, Collision2D toB)
        {
            Send(a, message, (object)toA ?? b);
            Send(b, message, (object)toB ?? a);
        }

        static void Send(Collider2D c, string message, object argument)
        {
            GameObject body = c.attachedRigidbody == null ? null : c.attachedRigidbody.gameObject;
            if (c.gameObject.activeInHierarchy) Engine.SendToObject(c.gameObject, message, argument);
            if (body != null && body != c.gameObject && body.activeInHierarchy) Engine.SendToObject(body, message, argument);
        }

        static bool Overlap(Collider2D a, Collider2D b, out Vector2 normal, out float depth)
        {
            if (b is CircleCollider2D && !(a is CircleCollider2D))
            {
                bool hit = Overlap(b, a, out normal, out depth);
                normal = -normal;
                return hit;
            }
            normal = Vector2.zero;
            depth = 0f;
            Vector2 ca = a.Center, cb = b.Center;
            if (a is CircleCollider2D circle && b is CircleCollider2D other)
            {
                float dist = Vector2.Distance(ca, cb);
                depth = circle.radius + other.radius - dist;
                normal = dist > 0f ? (ca - cb) / dist : new Vector2(0, 1);
                return depth > 0f;
            }
            BoxCollider2D box = (BoxCollider2D)b;
            Vector2 half = box.size / 2, d = ca - cb;
            if (a is BoxCollider2D boxA || (System.Math.Abs(d.x) <= half.x && System.Math.Abs(d.y) <= half.y))
            {
                // Box against box, or a circle whose centre is inside the box: out through the nearest side.
                Vector2 ha = a is BoxCollider2D ab ? ab.size / 2 : Vector2.zero;
                float r = a is CircleCollider2D ac ? ac.radius : 0f;
                float px = half.x + ha.x - System.Math.Abs(d.x), py = half.y + ha.y - System.Math.Abs(d.y);
                if (px <= 0f || py <= 0f) return false;
                normal = px < py ? new Vector2(d.x < 0 ? -1 : 1, 0) : new Vector2(0, d.y < 0 ? -1 : 1);
                depth = System.Math.Min(px, py) + r;
                return true;
            }
            float radius = ((CircleCollider2D)a).radius;
            Vector2 closest = new Vector2(System.Math.Clamp(ca.x, cb.x - half.x, cb.x + half.x), System.Math.Clamp(ca.y, cb.y - half.y, cb.y + half.y));
            float distance = Vector2.Distance(ca, closest);
            if (distance >= radius) return false;
            normal = (ca - closest) / distance;
            depth = radius - distance;
            return true;
        }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    /// <summary>The host sets the touches and the mouse for the next frame; touches last one frame.</summary>
    public static class Input
    {
        public static readonly List<Touch> touches = new List<Touch>();
        public static Vector3 mousePosition;
        static bool[] held = new bool[3], before = new bool[3];

        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetMouseButton(int button) => held[button];
        public static bool GetMouseButtonDown(int button) => held[button] && !before[button];
        public static bool GetMouseButtonUp(int button) => !held[button] && before[button];

        public static void SetMouse(Vector3 position, int button, bool down)
        {
            mousePosition = position;
            held[button] = down;
        }

        internal static void EndFrame()
        {
            before = (bool[])held.Clone();
            touches.Clear();
        }

        internal static void Reset()
        {
            held = new bool[3];
            before = new bool[3];
            touches.Clear();
        }
    }

    public class Camera : Behaviour
    {
        public const float PixelsPerUnit = 100f, ScreenWidth = 1080f, ScreenHeight = 1920f;

        public static Camera main => FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

        public Vector3 ScreenToWorldPoint(Vector3 p) => new Vector3(transform.position.x + (p.x - ScreenWidth / 2) / PixelsPerUnit, transform.position.y + (p.y - ScreenHeight / 2) / PixelsPerUnit, transform.position.z + p.z);

        /// <summary>
        /// z is always 0 here, whereas Unity returns the point's distance from the camera in world
        /// units.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p) => new Vector3((p.x - transform.position.x) * PixelsPerUnit + ScreenWidth / 2, (p.y - transform.position.y) * PixelsPerUnit + ScreenHeight / 2, 0);
    }
}
