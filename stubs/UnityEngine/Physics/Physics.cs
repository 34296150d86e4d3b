// Stand-in for the Unity engine: Physics queries and trigger/collision messages over collider bounds. Not Unity's code.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public enum QueryTriggerInteraction { UseGlobal = 0, Ignore = 1, Collide = 2 }

    public struct RaycastHit
    {
        internal Collider m_Collider;
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Collider collider => m_Collider;
        public Rigidbody rigidbody => m_Collider != null ? m_Collider.attachedRigidbody : null;
        public Transform transform
        {
            get { var rb = rigidbody; return rb != null ? rb.transform : m_Collider != null ? m_Collider.transform : null; }
        }
    }

    // World axis-aligned box: what every query and the trigger step test.
    internal struct Aabb
    {
        public Vector3 min, max;
        public Aabb(Vector3 min, Vector3 max) { this.min = min; this.max = max; }
        public static Aabb Around(Vector3 c, Vector3 ext) => new Aabb(c - ext, c + ext);
        public Vector3 center => (min + max) * 0.5f;
        public Aabb Expand(float r) { var e = new Vector3(r, r, r); return new Aabb(min - e, max + e); }
        public bool Overlaps(Aabb o) =>
            min.x <= o.max.x && max.x >= o.min.x && min.y <= o.max.y && max.y >= o.min.y && min.z <= o.max.z && max.z >= o.min.z;
        public Vector3 Closest(Vector3 p) =>
            new Vector3(Mathf.Clamp(p.x, min.x, max.x), Mathf.Clamp(p.y, min.y, max.y), Mathf.Clamp(p.z, min.z, max.z));
        static float C(Vector3 v, int i) => i == 0 ? v.x : i == 1 ? v.y : v.z;

        // Slab test along a unit direction. A ray that starts inside the box does not hit it, as in Unity.
        public bool Ray(Vector3 o, Vector3 d, float maxDist, out float t, out Vector3 n)
        {
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity; int axis = -1; float sign = 0f;
            t = 0f; n = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                float oi = C(o, i), di = C(d, i), lo = C(min, i), hi = C(max, i);
                if (Math.Abs(di) < 1e-12f) { if (oi < lo || oi > hi) return false; continue; }
                float t1 = (lo - oi) / di, t2 = (hi - oi) / di;
                if (t1 > t2) { var s = t1; t1 = t2; t2 = s; }
                if (t1 > tmin) { tmin = t1; axis = i; sign = di > 0 ? -1f : 1f; }
                if (t2 < tmax) tmax = t2;
                if (tmin > tmax) return false;
            }
            if (axis < 0 || tmin < 0f || tmin > maxDist) return false;
            t = tmin;
            n = new Vector3(axis == 0 ? sign : 0f, axis == 1 ? sign : 0f, axis == 2 ? sign : 0f);
            return true;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5, AllLayers = -1;
        public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
        public static bool queriesHitTriggers { get; set; } = true;

        static readonly HashSet<(int, int)> s_Ignored = new HashSet<(int, int)>();
        static readonly List<RaycastHit> s_Hits = new List<RaycastHit>();
        static readonly List<Collider> s_Cols = new List<Collider>();

        // Subscribed when the engine assembly loads, so triggers work before anything touches Physics.
        [System.Runtime.CompilerServices.ModuleInitializer]
        internal static void Init() { EngineLoop.AfterFixedUpdate += Step; }
        internal static void Hook() { }

        static (int, int) Key(Collider a, Collider b)
        {
            int x = a.GetInstanceID(), y = b.GetInstanceID();
            return x < y ? (x, y) : (y, x);
        }

        // The layer collision matrix (the project's physics settings): contacts between colliders of
        // two ignored layers send no trigger or collision messages. Queries are not affected.
        static readonly HashSet<(int, int)> s_IgnoredLayers = new HashSet<(int, int)>();

        public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore = true)
        {
            var key = layer1 < layer2 ? (layer1, layer2) : (layer2, layer1);
            if (ignore) s_IgnoredLayers.Add(key); else s_IgnoredLayers.Remove(key);
        }

        static bool LayersIgnored(Collider a, Collider b)
        {
            int x = a.gameObject.layer, y = b.gameObject.layer;
            return s_IgnoredLayers.Contains(x < y ? (x, y) : (y, x));
        }

        public static void IgnoreCollision(Collider collider1, Collider collider2, bool ignore = true)
        {
            if (collider1 == null || collider2 == null) return;
            if (ignore) s_Ignored.Add(Key(collider1, collider2)); else s_Ignored.Remove(Key(collider1, collider2));
        }

        static bool Active(Collider c) => c.enabled && c.gameObject.activeInHierarchy;

        static void Candidates(int mask, QueryTriggerInteraction q, List<Collider> into)
        {
            into.Clear();
            bool triggers = q == QueryTriggerInteraction.Collide || (q == QueryTriggerInteraction.UseGlobal && queriesHitTriggers);
            foreach (var c in Object.LiveObjects<Collider>())
                if (Active(c) && (triggers || !c.isTrigger) && (mask & (1 << c.gameObject.layer)) != 0) into.Add(c);
        }

        // Casts a ray, or a sphere (ray against bounds grown by the radius), and collects hits nearest first.
        static int Cast(Vector3 origin, Vector3 direction, float radius, float maxDistance, int mask, QueryTriggerInteraction q)
        {
            s_Hits.Clear();
            float len = direction.magnitude;
            if (len < 1e-9f) return 0;
            Vector3 d = direction / len;
            Candidates(mask, q, s_Cols);
            foreach (var c in s_Cols)
            {
                var box = c.WorldBox();
                // Each collider is tested as its world axis-aligned box. For a sphere cast that
                // box is grown by the radius into a square-cornered box, while Unity sweeps
                // against the exact shape. A sphere that already overlaps a collider at the start
                // finds nothing here, while Unity's SphereCastAll reports such a collider at
                // distance zero.
                if (!(radius > 0f ? box.Expand(radius) : box).Ray(origin, d, maxDistance, out float t, out Vector3 n)) continue;
                Vector3 p = origin + d * t;
                s_Hits.Add(new RaycastHit { m_Collider = c, point = radius > 0f ? box.Closest(p) : p, normal = n, distance = t });
            }
            // Sorting nearest first is what Raycast and SphereCast need. RaycastAll and the
            // NonAlloc calls get the same order here, while Unity leaves the order of their
            // results undefined.
            s_Hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return s_Hits.Count;
        }

        static bool First(out RaycastHit hitInfo)
        {
            hitInfo = s_Hits.Count > 0 ? s_Hits[0] : default;
            return s_Hits.Count > 0;
        }

        static int Fill<T>(List<T> src, T[] results)
        {
            int n = Math.Min(src.Count, results.Length);
            for (int i = 0; i < n; i++) results[i] = src[i];
            return n;
        }

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction);
            return First(out hitInfo);
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask, queryTriggerInteraction);

        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction);
            return s_Hits.ToArray();
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => RaycastAll(ray.origin, ray.direction, maxDistance, layerMask, queryTriggerInteraction);

        public static int RaycastNonAlloc(Vector3 origin, Vector3 direction, RaycastHit[] results, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Cast(origin, direction, 0f, maxDistance, layerMask, queryTriggerInteraction);
            return Fill(s_Hits, results);
        }

        public static int RaycastNonAlloc(Ray ray, RaycastHit[] results, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => RaycastNonAlloc(ray.origin, ray.direction, results, maxDistance, layerMask, queryTriggerInteraction);

        public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Cast(origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction);
            return First(out hitInfo);
        }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Cast(origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction);
            return s_Hits.ToArray();
        }

        public static int SphereCastNonAlloc(Vector3 origin, float radius, Vector3 direction, RaycastHit[] results, float maxDistance = Mathf.Infinity,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
        {
            Cast(origin, direction, radius, maxDistance, layerMask, queryTriggerInteraction);
            return Fill(s_Hits, results);
        }

        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo,
            int layerMask = DefaultRaycastLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Raycast(start, end - start, out hitInfo, (end - start).magnitude, layerMask, queryTriggerInteraction);

        static List<Collider> Overlap(Func<Aabb, bool> test, int mask, QueryTriggerInteraction q)
        {
            Candidates(mask, q, s_Cols);
            s_Cols.RemoveAll(c => !test(c.WorldBox()));
            // Stand-in choice: in the order the colliders were made, whatever their kind.
            s_Cols.Sort((a, b) => a.GetInstanceID().CompareTo(b.GetInstanceID()));
            return s_Cols;
        }

        /// <summary>
        /// Unity tests each collider's exact shape. Here a sphere overlaps a collider when the
        /// closest point of the collider's world axis-aligned box lies within the radius, so a
        /// point near the corner of a sphere collider's box counts.
        /// </summary>
        static Func<Aabb, bool> Sphere(Vector3 p, float r) => b => (b.Closest(p) - p).sqrMagnitude <= r * r;

        // An oriented box is tested through its world AABB.
        static Func<Aabb, bool> Box(Vector3 center, Vector3 half, Quaternion rot)
        {
            Vector3 ax = rot * new Vector3(half.x, 0f, 0f), ay = rot * new Vector3(0f, half.y, 0f), az = rot * new Vector3(0f, 0f, half.z);
            var box = Aabb.Around(center, new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z)));
            return b => b.Overlaps(box);
        }

        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Overlap(Sphere(position, radius), layerMask, queryTriggerInteraction).ToArray();

        public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Fill(Overlap(Sphere(position, radius), layerMask, queryTriggerInteraction), results);

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents) => OverlapBox(center, halfExtents, Quaternion.identity);

        public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation, int layerMask = AllLayers,
            QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Overlap(Box(center, halfExtents, orientation), layerMask, queryTriggerInteraction).ToArray();

        public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results)
            => OverlapBoxNonAlloc(center, halfExtents, results, Quaternion.identity);

        public static int OverlapBoxNonAlloc(Vector3 center, Vector3 halfExtents, Collider[] results, Quaternion orientation,
            int layerMask = AllLayers, QueryTriggerInteraction queryTriggerInteraction = QueryTriggerInteraction.UseGlobal)
            => Fill(Overlap(Box(center, halfExtents, orientation), layerMask, queryTriggerInteraction), results);

        // ---- Trigger and collision messages, once per fixed step ----

        sealed class Contact
        {
            public Collider a, b; public GameObject goA, goB; public Rigidbody rbA, rbB; public bool trigger, seen;
        }

        static readonly Dictionary<(int, int), Contact> s_Contacts = new Dictionary<(int, int), Contact>();

        // ---- Bodies: each fixed step, before the contacts are found, as Unity simulates ----

        // Moves each non-kinematic body by its velocity (less its drag) and turns it by its angular
        // velocity. With gravity it falls, unless a NavMesh agent holds it, until its colliders rest
        // on a collider below: the highest solid one under it, of no moving body and not ignored by
        // it, whose top is below the body's middle (the ground; higher ones are walls, which nothing
        // stops).
        static void MoveBodies()
        {
            float dt = Time.fixedDeltaTime;
            var solid = new List<(Collider c, Aabb box, Rigidbody rb)>();
            foreach (var c in Object.LiveObjects<Collider>())
                if (!c.isTrigger && Active(c)) solid.Add((c, c.WorldBox(), c.attachedRigidbody));
            foreach (var rb in Object.LiveObjects<Rigidbody>())
            {
                if (rb.isKinematic || !rb.gameObject.activeInHierarchy) continue;
                var t = rb.transform;
                Vector3 v = rb.velocity * Mathf.Clamp01(1f - rb.drag * dt);
                // An agent on the NavMesh keeps its body on it, whatever its colliders.
                var agent = rb.GetComponent<AI.NavMeshAgent>();
                bool held = agent != null && agent.isOnNavMesh && agent.updatePosition;
                if (held) v.y = 0f;
                else if (rb.useGravity) v += gravity * dt;
                t.position += v * dt;
                Vector3 w = rb.angularVelocity;
                int frozen = (int)rb.constraints;
                w = new Vector3((frozen & 16) != 0 ? 0f : w.x, (frozen & 32) != 0 ? 0f : w.y, (frozen & 64) != 0 ? 0f : w.z);
                if (w.sqrMagnitude > 1e-12f) t.rotation = Quaternion.AngleAxis(w.magnitude * Mathf.Rad2Deg * dt, w.normalized) * t.rotation;
                // Only bodies with gravity are set onto the ground, and no body is ever pushed
                // apart from another body. In Unity, contacts between solid colliders separate
                // them whether or not gravity is used.
                if (rb.useGravity && Support(rb, solid, out float lift) && lift >= 0f)
                {
                    t.position += new Vector3(0f, lift, 0f);
                    if (v.y < 0f) v.y = 0f;
                }
                rb.velocity = v;
            }
        }

        // How far the body must rise to rest on the ground below it (negative: it is above it).
        static bool Support(Rigidbody rb, List<(Collider c, Aabb box, Rigidbody rb)> solid, out float lift)
        {
            lift = 0f;
            var own = new List<Collider>();
            foreach (var c in rb.GetComponents<Collider>()) if (Active(c) && !c.isTrigger) own.Add(c);
            if (own.Count == 0)
                foreach (var c in rb.GetComponentsInChildren<Collider>()) if (Active(c) && !c.isTrigger && ReferenceEquals(c.attachedRigidbody, rb)) own.Add(c);
            if (own.Count == 0) return false;
            var body = own[0].WorldBox();
            foreach (var c in own) { var b = c.WorldBox(); body = new Aabb(Vector3.Min(body.min, b.min), Vector3.Max(body.max, b.max)); }
            float middle = body.center.y, top = float.NegativeInfinity;
            foreach (var (c, b, cb) in solid)
            {
                if (cb != null && !cb.isKinematic) continue;
                // A collider the body ignores (its pair or the layers' matrix) holds nothing up.
                if (own.Exists(o => s_Ignored.Contains(Key(o, c)) || LayersIgnored(o, c))) continue;
                if (b.max.y <= middle && b.max.y > top && b.min.x <= body.max.x && b.max.x >= body.min.x && b.min.z <= body.max.z && b.max.z >= body.min.z)
                    top = b.max.y;
            }
            if (float.IsNegativeInfinity(top)) return false;
            lift = top - body.min.y;
            return true;
        }

        static void Step()
        {
            MoveBodies();
            var live = new List<(Collider c, Aabb box, Rigidbody rb)>();
            foreach (var c in Object.LiveObjects<Collider>())
                if (Active(c)) live.Add((c, c.WorldBox(), c.attachedRigidbody));
            live.Sort((x, y) => x.box.min.x.CompareTo(y.box.min.x));
            var exits = new List<Contact>(); var events = new List<(string, Contact)>();
            for (int i = 0; i < live.Count; i++)
            {
                var A = live[i];
                for (int j = i + 1; j < live.Count && live[j].box.min.x <= A.box.max.x; j++)
                {
                    var B = live[j];
                    if (A.rb == null && B.rb == null || ReferenceEquals(A.rb, B.rb) || !A.box.Overlaps(B.box)) continue;
                    bool trigger = A.c.isTrigger || B.c.isTrigger;
                    // Collision messages need a body that is not kinematic, as in Unity.
                    if (!trigger && !(A.rb != null && !A.rb.isKinematic) && !(B.rb != null && !B.rb.isKinematic)) continue;
                    var key = Key(A.c, B.c);
                    if (s_Ignored.Contains(key) || LayersIgnored(A.c, B.c)) continue;
                    if (s_Contacts.TryGetValue(key, out var k) && k.trigger == trigger)
                    {
                        k.seen = true; k.rbA = ReferenceEquals(k.a, A.c) ? A.rb : B.rb; k.rbB = ReferenceEquals(k.a, A.c) ? B.rb : A.rb;
                        // Only triggers get a stay message: this stub never sends OnCollisionStay,
                        // which Unity sends each fixed step while a collision contact lasts.
                        if (trigger) events.Add(("OnTriggerStay", k));
                        continue;
                    }
                    if (k != null) exits.Add(k);
                    k = new Contact { a = A.c, b = B.c, goA = A.c.gameObject, goB = B.c.gameObject, rbA = A.rb, rbB = B.rb, trigger = trigger, seen = true };
                    s_Contacts[key] = k;
                    events.Add((trigger ? "OnTriggerEnter" : "OnCollisionEnter", k));
                }
            }
            var gone = new List<(int, int)>();
            foreach (var kv in s_Contacts)
            {
                if (!kv.Value.seen) { exits.Add(kv.Value); gone.Add(kv.Key); }
                kv.Value.seen = false;
            }
            foreach (var key in gone) s_Contacts.Remove(key);
            foreach (var k in exits) Deliver(k.trigger ? "OnTriggerExit" : "OnCollisionExit", k);
            foreach (var (msg, k) in events) Deliver(msg, k);
        }

        static void Deliver(string msg, Contact k)
        {
            if (k.trigger) { Send(msg, k.goA, k.rbA, k.b); Send(msg, k.goB, k.rbB, k.a); return; }
            Send(msg, k.goA, k.rbA, MakeCollision(k.a, k.rbA, k.b, k.goB, k.rbB));
            Send(msg, k.goB, k.rbB, MakeCollision(k.b, k.rbB, k.a, k.goA, k.rbA));
        }

        // To the collider's GameObject and, when the Rigidbody sits on a parent, to the Rigidbody's too.
        static void Send(string msg, GameObject go, Rigidbody rb, object arg)
        {
            if (go != null && go.activeInHierarchy) go.SendMessageToComponents(msg, arg);
            if (rb != null && !ReferenceEquals(rb.gameObject, go) && rb.gameObject.activeInHierarchy) rb.gameObject.SendMessageToComponents(msg, arg);
        }

        static Collision MakeCollision(Collider self, Rigidbody selfRb, Collider other, GameObject otherGo, Rigidbody otherRb)
        {
            Vector3 vs = selfRb != null ? selfRb.velocity : Vector3.zero, vo = otherRb != null ? otherRb.velocity : Vector3.zero;
            var col = new Collision { collider = other, rigidbody = otherRb, gameObject = otherRb != null ? otherRb.gameObject : otherGo, relativeVelocity = vo - vs };
            if (self == null || other == null) { col.contacts = new ContactPoint[0]; return col; }
            Aabb sb = self.WorldBox(), ob = other.WorldBox();
            var inter = new Aabb(Vector3.Max(sb.min, ob.min), Vector3.Min(sb.max, ob.max));
            // Normal along the axis of least overlap, pointing from the other collider toward this one.
            Vector3 size = inter.max - inter.min, dc = sb.center - ob.center;
            Vector3 n = size.x <= size.y && size.x <= size.z ? new Vector3(dc.x >= 0 ? 1 : -1, 0, 0)
                : size.y <= size.z ? new Vector3(0, dc.y >= 0 ? 1 : -1, 0) : new Vector3(0, 0, dc.z >= 0 ? 1 : -1);
            // There is a single contact, at the centre of the two boxes' overlap, with an axis
            // normal. Unity reports contact points on the colliders' actual surfaces.
            col.contacts = new[] { new ContactPoint { point = inter.center, normal = n } };
            float ms = selfRb != null && !selfRb.isKinematic ? selfRb.mass : float.PositiveInfinity;
            float mo = otherRb != null && !otherRb.isKinematic ? otherRb.mass : float.PositiveInfinity;
            float m = float.IsPositiveInfinity(ms) ? mo : float.IsPositiveInfinity(mo) ? ms : ms * mo / (ms + mo);
            // Unity reports the impulse its solver applied. Here it is estimated as the relative
            // speed along the normal times the pair's reduced mass, counting a kinematic or absent
            // body as infinite mass.
            col.impulse = float.IsPositiveInfinity(m) ? Vector3.zero : n * (Math.Abs(Vector3.Dot(col.relativeVelocity, n)) * m);
            return col;
        }
    }
}
