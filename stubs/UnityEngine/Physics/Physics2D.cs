// Stand-in for Unity's 2D physics (Physics2D, Collider2D, CircleCollider2D, BoxCollider2D, Rigidbody2D) (Unity is not on this machine): kinematic motion, trigger enter messages and overlap queries.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// This body has no gravity, mass, drag or collision response. Physics2D.Simulate only moves
    /// each listed body by velocity * dt in a straight line, while a dynamic Unity body is also
    /// pulled by gravity and pushed apart by solid colliders.
    /// </summary>
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        float lastRotation;

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }

        public float rotation
        {
            get
            {
                float z = transform.eulerAngles.z;
                return Mathf.Abs(Mathf.DeltaAngle(z, lastRotation)) < 1e-3f ? lastRotation : z;
            }
            set
            {
                lastRotation = value;
                Vector3 e = transform.eulerAngles;
                transform.eulerAngles = new Vector3(e.x, e.y, value);
            }
        }

        bool listed;

        void OnEnable()
        {
            if (!listed)
            {
                listed = true;
                Physics2D.bodies.Add(this);
                Physics2D.bodyVersion++;
            }
        }

        void OnDisable()
        {
            if (listed)
            {
                listed = false;
                Physics2D.bodies.Remove(this);
                Physics2D.bodyVersion++;
            }
        }
    }

    public abstract class Collider2D : Behaviour
    {
        public bool isTrigger;
        public Vector2 offset;
        internal readonly int id = ++Physics2D.lastId;
        internal bool listed;
        Rigidbody2D body;
        int bodyVersion = -1;

        public Rigidbody2D attachedRigidbody
        {
            get
            {
                if (bodyVersion != Physics2D.bodyVersion)
                {
                    bodyVersion = Physics2D.bodyVersion;
                    body = GetComponentInParent<Rigidbody2D>();
                }
                return body;
            }
        }

        internal abstract void Shape(ref Physics2D.Shape s, Vector3 scale);

        void OnEnable()
        {
            Physics2D.Add(this);
        }

        void OnDisable()
        {
            Physics2D.Remove(this);
        }
    }

    public class CircleCollider2D : Collider2D
    {
        public float radius = 0.5f;

        internal override void Shape(ref Physics2D.Shape s, Vector3 scale)
        {
            s.box = false;
            s.r = radius * Mathf.Max(Mathf.Abs(scale.x), Mathf.Abs(scale.y));
        }
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1f, 1f);

        internal override void Shape(ref Physics2D.Shape s, Vector3 scale)
        {
            s.box = true;
            s.hx = Mathf.Abs(size.x * scale.x) / 2;
            s.hy = Mathf.Abs(size.y * scale.y) / 2;
        }
    }

    public class Physics2D
    {
        public const int DefaultRaycastLayers = ~(1 << 2);
        internal static int lastId, bodyVersion;
        internal static readonly List<Collider2D> colliders = new List<Collider2D>();
        internal static readonly List<Rigidbody2D> bodies = new List<Rigidbody2D>();
        static HashSet<long> touching = new HashSet<long>(), now = new HashSet<long>();
        static Shape[] shapes = new Shape[256];
        static Collider2D[] items = new Collider2D[256];
        static int[] seen = new int[256], qseen = new int[256], cellNext = new int[1024], cellItem = new int[1024];
        static int[] cellHead = new int[1024];
        static readonly List<int> big = new List<int>();
        static readonly List<Collider2D> fresh = new List<Collider2D>();
        static readonly List<(Collider2D, Collider2D)> enters = new List<(Collider2D, Collider2D)>();
        static int count, stamp;
        static float cell;
        static bool built;

        internal struct Shape
        {
            public float x, y, r, hx, hy, c, s, minX, minY, maxX, maxY;
            public bool box;
            public int layer, mask;
            public Rigidbody2D body;
        }

        internal static void Add(Collider2D c)
        {
            if (!c.listed)
            {
                c.listed = true;
                colliders.Add(c);
                if (built)
                {
                    fresh.Add(c);
                }
            }
        }

        internal static void Remove(Collider2D c)
        {
            if (c.listed)
            {
                c.listed = false;
                colliders.Remove(c);
            }
        }

        static void Compute(Collider2D col, ref Shape s)
        {
            Transform t = col.transform;
            Vector3 p = t.position, sc = t.lossyScale;
            s.c = 1;
            s.s = 0;
            col.Shape(ref s, sc);
            if (s.box || col.offset.x != 0 || col.offset.y != 0)
            {
                float a = t.eulerAngles.z * Mathf.Deg2Rad;
                s.c = Mathf.Cos(a);
                s.s = Mathf.Sin(a);
            }
            float ox = col.offset.x * sc.x, oy = col.offset.y * sc.y;
            s.x = p.x + ox * s.c - oy * s.s;
            s.y = p.y + ox * s.s + oy * s.c;
            Bounds(ref s);
            s.layer = col.gameObject.layer;
        }

        static void Bounds(ref Shape s)
        {
            float ex = s.r, ey = s.r;
            if (s.box)
            {
                ex = s.hx * Mathf.Abs(s.c) + s.hy * Mathf.Abs(s.s);
                ey = s.hx * Mathf.Abs(s.s) + s.hy * Mathf.Abs(s.c);
            }
            s.minX = s.x - ex;
            s.maxX = s.x + ex;
            s.minY = s.y - ey;
            s.maxY = s.y + ey;
        }

        static bool Overlap(ref Shape a, ref Shape b)
        {
            if (a.minX > b.maxX || b.minX > a.maxX || a.minY > b.maxY || b.minY > a.maxY)
            {
                return false;
            }
            float dx = b.x - a.x, dy = b.y - a.y;
            if (!a.box && !b.box)
            {
                float rr = a.r + b.r;
                return dx * dx + dy * dy < rr * rr;
            }
            if (a.box && b.box)
            {
                return Sep(ref a, ref b, a.c, a.s, dx, dy) && Sep(ref a, ref b, -a.s, a.c, dx, dy)
                    && Sep(ref a, ref b, b.c, b.s, dx, dy) && Sep(ref a, ref b, -b.s, b.c, dx, dy);
            }
            return a.box ? CircleBox(ref b, ref a) : CircleBox(ref a, ref b);
        }

        static bool Sep(ref Shape a, ref Shape b, float ux, float uy, float dx, float dy)
        {
            float ra = a.hx * Math.Abs(a.c * ux + a.s * uy) + a.hy * Math.Abs(-a.s * ux + a.c * uy);
            float rb = b.hx * Math.Abs(b.c * ux + b.s * uy) + b.hy * Math.Abs(-b.s * ux + b.c * uy);
            return Math.Abs(dx * ux + dy * uy) < ra + rb;
        }

        static bool CircleBox(ref Shape c, ref Shape b)
        {
            float dx = c.x - b.x, dy = c.y - b.y;
            float lx = dx * b.c + dy * b.s, ly = -dx * b.s + dy * b.c;
            float qx = lx - Mathf.Clamp(lx, -b.hx, b.hx), qy = ly - Mathf.Clamp(ly, -b.hy, b.hy);
            return qx * qx + qy * qy < c.r * c.r;
        }

        // Grid cells covered by a shape's bounds, or false when it covers too many (then it is tested against everything).
        static bool Cells(ref Shape s, out int x0, out int x1, out int y0, out int y1)
        {
            x0 = (int)Math.Floor(s.minX / cell);
            x1 = (int)Math.Floor(s.maxX / cell);
            y0 = (int)Math.Floor(s.minY / cell);
            y1 = (int)Math.Floor(s.maxY / cell);
            return (long)(x1 - x0 + 1) * (y1 - y0 + 1) <= 64;
        }

        static int Bucket(int x, int y)
        {
            return ((x * 73856093) ^ (y * 19349663)) & (cellHead.Length - 1);
        }

        static void Build()
        {
            Array.Clear(items, 0, count);
            colliders.RemoveAll(c => !c);
            count = colliders.Count;
            if (shapes.Length < count)
            {
                Array.Resize(ref shapes, count * 2);
                Array.Resize(ref items, count * 2);
                Array.Resize(ref seen, count * 2);
                qseen = new int[count * 2];
            }
            cell = 0;
            int nb = 0;
            for (int i = 0; i < count; i++)
            {
                Collider2D col = items[i] = colliders[i];
                Compute(col, ref shapes[i]);
                shapes[i].mask = Layers.CollisionMask(shapes[i].layer);
                shapes[i].body = col.attachedRigidbody;
                seen[i] = -1;
                if (shapes[i].body != null)
                {
                    cell += Math.Max(shapes[i].maxX - shapes[i].minX, shapes[i].maxY - shapes[i].minY);
                    nb++;
                }
            }
            cell = nb > 0 ? Math.Max(cell / nb, 0.01f) * 2 : 1f;
            int size = 1024;
            while (size < count * 4)
            {
                size *= 2;
            }
            if (cellHead.Length != size)
            {
                cellHead = new int[size];
            }
            Array.Fill(cellHead, -1);
            big.Clear();
            fresh.Clear();
            int used = 0;
            for (int i = 0; i < count; i++)
            {
                if (!Cells(ref shapes[i], out int x0, out int x1, out int y0, out int y1))
                {
                    big.Add(i);
                    continue;
                }
                for (int x = x0; x <= x1; x++)
                {
                    for (int y = y0; y <= y1; y++)
                    {
                        if (used == cellItem.Length)
                        {
                            Array.Resize(ref cellItem, used * 2);
                            Array.Resize(ref cellNext, used * 2);
                        }
                        int key = Bucket(x, y);
                        cellItem[used] = i;
                        cellNext[used] = cellHead[key];
                        cellHead[key] = used++;
                    }
                }
            }
            built = true;
        }

        // Calls Pair(self, j) (self >= 0) or Hit(j) (self < 0) for every grid candidate near the shape.
        static void Visit(ref Shape s, int self)
        {
            foreach (int j in big)
            {
                Candidate(self, j);
            }
            if (!Cells(ref s, out int x0, out int x1, out int y0, out int y1) || self >= 0 && big.Contains(self))
            {
                for (int j = 0; j < count; j++)
                {
                    Candidate(self, j);
                }
                return;
            }
            for (int x = x0; x <= x1; x++)
            {
                for (int y = y0; y <= y1; y++)
                {
                    for (int e = cellHead[Bucket(x, y)]; e >= 0; e = cellNext[e])
                    {
                        Candidate(self, cellItem[e]);
                    }
                }
            }
        }

        static void Candidate(int self, int j)
        {
            if (self >= 0)
            {
                Pair(self, j);
            }
            else if (qseen[j] != stamp)
            {
                qseen[j] = stamp;
                Hit(items[j]);
            }
        }

        internal static void Simulate(float dt)
        {
            foreach (Rigidbody2D rb in bodies.ToArray())
            {
                if (!rb)
                {
                    bodies.Remove(rb);
                    continue;
                }
                if (rb.velocity.x != 0 || rb.velocity.y != 0)
                {
                    rb.transform.position += (Vector3)(rb.velocity * dt);
                }
            }
            Build();
            now.Clear();
            enters.Clear();
            for (int i = 0; i < count; i++)
            {
                if (shapes[i].body != null)
                {
                    Visit(ref shapes[i], i);
                }
            }
            var t = touching;
            touching = now;
            now = t;
            foreach ((Collider2D a, Collider2D b) in enters)
            {
                Enter(a, b);
                Enter(b, a);
            }
            enters.Clear();
        }

        static void Pair(int i, int j)
        {
            if (i == j || seen[j] == i)
            {
                return;
            }
            seen[j] = i;
            ref Shape a = ref shapes[i];
            ref Shape b = ref shapes[j];
            if (a.body == b.body || (a.mask & (1 << b.layer)) == 0)
            {
                return;
            }
            Collider2D ca = items[i], cb = items[j];
            // Pairs where neither collider is a trigger are dropped here. Solid colliders never
            // block each other and get no OnCollisionEnter2D, unlike in Unity.
            if (!ca.isTrigger && !cb.isTrigger || !Overlap(ref a, ref b))
            {
                return;
            }
            long key = ca.id < cb.id ? ((long)ca.id << 32) | (uint)cb.id : ((long)cb.id << 32) | (uint)ca.id;
            if (now.Add(key) && !touching.Contains(key))
            {
                enters.Add((ca, cb));
            }
        }

        /// <summary>
        /// Only OnTriggerEnter2D is ever sent. Unity also sends OnTriggerStay2D and
        /// OnTriggerExit2D, which never happen here. A pair gets one enter message and gets another
        /// only after a Simulate step in which it did not overlap.
        /// </summary>
        static void Enter(Collider2D self, Collider2D other)
        {
            if (!self || !other || !self.gameObject.activeInHierarchy)
            {
                return;
            }
            self.gameObject.SendMessage("OnTriggerEnter2D", other);
            Rigidbody2D rb = self.attachedRigidbody;
            if (rb != null && rb.gameObject != self.gameObject && rb.gameObject.activeInHierarchy)
            {
                rb.gameObject.SendMessage("OnTriggerEnter2D", other);
            }
        }

        static Shape query, probe;
        static Collider2D[] results;
        static int found, layerMask;

        static bool Hit(Collider2D col)
        {
            if (found < results.Length && col.listed && col && (layerMask & (1 << col.gameObject.layer)) != 0)
            {
                Compute(col, ref probe);
                if (Overlap(ref query, ref probe))
                {
                    results[found++] = col;
                }
            }
            return found < results.Length;
        }

        static int Query(Shape q, Collider2D[] res, int mask)
        {
            Bounds(ref q);
            query = q;
            results = res;
            layerMask = mask;
            found = 0;
            stamp++;
            if (!built)
            {
                foreach (Collider2D col in colliders.ToArray())
                {
                    if (!Hit(col)) break;
                }
            }
            else
            {
                Visit(ref q, -1);
                foreach (Collider2D col in fresh.ToArray())
                {
                    if (Array.IndexOf(res, col, 0, found) < 0 && !Hit(col)) break;
                }
            }
            results = null;
            return found;
        }

        static Shape Circle(Vector2 p, float r)
        {
            return new Shape { x = p.x, y = p.y, r = r, c = 1 };
        }

        static Shape Area(Vector2 a, Vector2 b)
        {
            return new Shape { x = (a.x + b.x) / 2, y = (a.y + b.y) / 2, hx = Math.Abs(a.x - b.x) / 2, hy = Math.Abs(a.y - b.y) / 2, c = 1, box = true };
        }

        static Collider2D First(Shape q, int layerMask)
        {
            var one = new Collider2D[1];
            return Query(q, one, layerMask) > 0 ? one[0] : null;
        }

        public static Collider2D OverlapCircle(Vector2 point, float radius, int layerMask = DefaultRaycastLayers)
        {
            return First(Circle(point, radius), layerMask);
        }

        public static int OverlapCircleNonAlloc(Vector2 point, float radius, Collider2D[] results, int layerMask = DefaultRaycastLayers)
        {
            return Query(Circle(point, radius), results, layerMask);
        }

        public static Collider2D OverlapArea(Vector2 pointA, Vector2 pointB, int layerMask = DefaultRaycastLayers)
        {
            return First(Area(pointA, pointB), layerMask);
        }

        public static int OverlapAreaNonAlloc(Vector2 pointA, Vector2 pointB, Collider2D[] results, int layerMask = DefaultRaycastLayers)
        {
            return Query(Area(pointA, pointB), results, layerMask);
        }
    }
}
