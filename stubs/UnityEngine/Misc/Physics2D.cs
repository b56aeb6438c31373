// Stand-in of Unity's 2D physics (bodies, colliders, effectors, raycasts): component state is kept,
// nothing is simulated, so no collision happens and a raycast hits nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Rigidbody2D.AddForce and PolygonCollider2D.SetPath change only their own object, and
    /// Physics2D.Raycast reads no collider or body.
    /// </summary>
    public enum ForceMode2D
    {
        Force,
        Impulse
    }

    public partial struct ContactPoint2D
    {
        public Vector2 point { get; internal set; }
        public Vector2 normal { get; internal set; }
    }

    public partial struct RaycastHit2D
    {
        public Collider2D collider { get; internal set; }
        public Vector2 point { get; internal set; }
    }

    public partial class PhysicsMaterial2D : Object
    {
    }

    public partial class Rigidbody2D : Component
    {
        public Vector2 velocity { get; set; }
        public float gravityScale { get; set; } = 1f;
        public bool isKinematic { get; set; }

        /// <summary>
        /// Unlike Unity, ForceMode2D.Force does nothing here, and an impulse is added straight to
        /// velocity without dividing by mass; a kinematic body ignores both, as in Unity.
        /// </summary>
        public void AddForce(Vector2 force, ForceMode2D mode)
        {
            if (mode == ForceMode2D.Impulse && !isKinematic)
            {
                velocity += force;
            }
        }
    }

    public partial class Collider2D : Component
    {
        public bool isTrigger { get; set; }
        public bool usedByEffector { get; set; }
        public PhysicsMaterial2D sharedMaterial { get; set; }
    }

    public partial class BoxCollider2D : Collider2D
    {
    }

    public partial class PolygonCollider2D : Collider2D
    {
        private readonly List<Vector2[]> m_Paths = new List<Vector2[]>();

        public Vector2[] GetPath(int index)
        {
            if (index < 0 || index >= m_Paths.Count)
            {
                throw new ArgumentOutOfRangeException("index", "Path " + index + " does not exist.");
            }
            return (Vector2[])m_Paths[index].Clone();
        }

        public void SetPath(int index, Vector2[] points)
        {
            if (index < 0)
            {
                throw new ArgumentOutOfRangeException("index");
            }
            while (m_Paths.Count <= index)
            {
                m_Paths.Add(new Vector2[0]);
            }
            m_Paths[index] = points == null ? new Vector2[0] : (Vector2[])points.Clone();
        }
    }

    public partial class Collision2D
    {
        public GameObject gameObject { get; internal set; }
        public ContactPoint2D[] contacts { get; internal set; } = new ContactPoint2D[0];
    }

    public partial class Effector2D : Behaviour
    {
    }

    public partial class AreaEffector2D : Effector2D
    {
        public float forceAngle { get; set; }
        public float forceMagnitude { get; set; }
        public float drag { get; set; }
        public float angularDrag { get; set; }
        public bool useGlobalAngle { get; set; }
    }

    public static partial class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            return new RaycastHit2D();
        }
    }
}
