// Stand-in for Unity's physics and camera (UnityEngine), written for this project: bodies move by
// their velocity, spheres that touch exchange momentum, triggers report entries, and the mouse
// reaches colliders through the main camera's fixed screen rule.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Only VelocityChange exists here; Unity's ForceMode also has Force, Acceleration and Impulse.
    /// </summary>
    public enum ForceMode { VelocityChange }

    public class Rigidbody : Component
    {
        bool kinematic;

        public float mass = 1;
        public float maxAngularVelocity = 7;
        public Vector3 velocity;

        /// <summary>Setting it stops the body.</summary>
        public bool isKinematic { get { return kinematic; } set { kinematic = value; velocity = Vector3.zero; } }

        public void AddForce(Vector3 force, ForceMode mode) { velocity = velocity + force; }
    }

    public class Collider : Component
    {
        [System.NonSerialized] internal readonly HashSet<Collider> inside = new HashSet<Collider>();

        public bool isTrigger;

        /// <summary>The nearest point of this collider to a world point.</summary>
        internal virtual Vector3 Closest(Vector3 point) { return transform.position; }

        internal virtual float Radius { get { return 0; } }
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;

        internal override float Radius { get { return radius; } }

        internal override Vector3 Closest(Vector3 point)
        {
            Vector3 d = point - transform.position;
            return d.magnitude <= radius ? point : transform.position + d.normalized * radius;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override Vector3 Closest(Vector3 point)
        {
            Vector3 c = transform.position, h = size / 2;
            return new Vector3(Mathf.Clamp(point.x, c.x - h.x, c.x + h.x), Mathf.Clamp(point.y, c.y - h.y, c.y + h.y), Mathf.Clamp(point.z, c.z - h.z, c.z + h.z));
        }
    }

    /// <summary>
    /// Looks down the lane with one fixed linear rule: screen x = 360 + 200 * world x,
    /// screen y = 200 + 100 * world z, and the screen depth is the world height.
    /// </summary>
    public class Camera : Behaviour
    {
        public static Camera main
        {
            get { return Host.Walk().Where(go => go.tag == "MainCamera").Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }

        /// <summary>
        /// Ignores the camera's own position, rotation and projection, which Unity's conversions
        /// use.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p) { return new Vector3(Screen.width / 2f + 200 * p.x, 200 + 100 * p.z, p.y); }
        public Vector3 ScreenToWorldPoint(Vector3 s) { return new Vector3((s.x - Screen.width / 2f) / 200, s.z, (s.y - 200) / 100); }
    }

    static class Physics
    {
        const int Substeps = 20;
        static GameObject pressed;

        internal static void Step(float deltaTime)
        {
            List<Collider> colliders = Host.Walk().SelectMany(go => go.GetComponents<Collider>()).ToList();
            var bodies = colliders.OfType<SphereCollider>().Where(c => !c.isTrigger)
                .Select(c => (collider: c, body: c.GetComponent<Rigidbody>())).Where(b => b.body != null).ToList();
            float h = deltaTime / Substeps;
            for (int s = 0; s < Substeps; s++)
            {
                foreach (var b in bodies)
                {
                    // Bodies move only by their velocity, with no gravity, drag or spin, unlike a
                    // Unity Rigidbody, which falls under gravity by default.
                    if (!b.body.isKinematic) { b.collider.transform.position = b.collider.transform.position + b.body.velocity * h; }
                }
                for (int i = 0; i < bodies.Count; i++)
                {
                    // Only non-trigger spheres that have a Rigidbody collide here; Unity also
                    // collides boxes and other shapes.
                    for (int j = i + 1; j < bodies.Count; j++) { Collide(bodies[i].collider, bodies[i].body, bodies[j].collider, bodies[j].body); }
                }
            }
            foreach (Collider trigger in colliders.Where(c => c.isTrigger))
            {
                foreach (Collider other in colliders.Where(c => c != trigger && !c.isTrigger))
                {
                    Vector3 p = other.transform.position;
                    bool touching = (trigger.Closest(p) - p).magnitude <= other.Radius;
                    // Only OnTriggerEnter is sent, and no Rigidbody is needed; Unity needs a
                    // Rigidbody on one side and also sends OnTriggerStay and OnTriggerExit.
                    if (touching && trigger.inside.Add(other)) { Host.SendTo(trigger.gameObject, "OnTriggerEnter", other); }
                    if (!touching) { trigger.inside.Remove(other); }
                }
            }
        }

        /// <summary>Two touching spheres that close in exchange momentum along the contact normal, by mass.</summary>
        static void Collide(SphereCollider a, Rigidbody ra, SphereCollider b, Rigidbody rb)
        {
            Vector3 d = b.transform.position - a.transform.position;
            float dist = d.magnitude;
            if (ra.isKinematic || rb.isKinematic || dist > a.radius + b.radius || dist < 1e-5f) { return; }
            Vector3 n = d / dist;
            float va = Vector3.Dot(ra.velocity, n), vb = Vector3.Dot(rb.velocity, n);
            if (va - vb <= 0) { return; }
            float m = ra.mass + rb.mass;
            float na = (va * (ra.mass - rb.mass) + 2 * rb.mass * vb) / m;
            float nb = (vb * (rb.mass - ra.mass) + 2 * ra.mass * va) / m;
            ra.velocity = ra.velocity + n * (na - va);
            rb.velocity = rb.velocity + n * (nb - vb);
        }

        /// <summary>OnMouseDown to the collider under the mouse, then OnMouseDrag to it while the button is held.</summary>
        internal static void MouseMessages()
        {
            if (Input.GetMouseButtonDown(0) && Camera.main != null)
            {
                Vector3 world = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y, 0));
                Collider hit = Host.Walk().SelectMany(go => go.GetComponents<Collider>()).FirstOrDefault(c =>
                {
                    Vector3 p = new Vector3(world.x, c.transform.position.y, world.z);
                    return !c.isTrigger && (c.Closest(p) - p).magnitude <= c.Radius;
                });
                pressed = hit == null ? null : hit.gameObject;
                if (pressed != null) { Host.SendTo(pressed, "OnMouseDown"); }
            }
            else if (Input.GetMouseButton(0) && pressed != null && pressed.activeInHierarchy)
            {
                Host.SendTo(pressed, "OnMouseDrag");
            }
            if (!Input.GetMouseButton(0)) { pressed = null; }
        }
    }
}
