// Plain stand-in for Unity's physics, input and camera, written for this project. Nothing moves
// by itself: the host moves bodies, brings them to rest and reports contacts (EngineHost.Contact).
// Screen point (x, y) is world (x/100, 0, y/100); rays look straight down.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Imitates Unity's rigidbody, collider, raycast, input and camera types for the host; most
    /// members only keep what is set.
    /// </summary>
    public enum ForceMode { Force, Acceleration, Impulse, VelocityChange }
    public enum RigidbodyConstraints { None = 0, FreezePositionY = 4, FreezeRotation = 112, FreezeAll = 126 }
    public enum CollisionDetectionMode { Discrete, Continuous, ContinuousDynamic }
    public enum RigidbodyInterpolation { None, Interpolate, Extrapolate }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1f;
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public bool isKinematic { get; set; }
        public bool useGravity { get; set; } = true;
        public bool detectCollisions { get; set; } = true;
        public float maxAngularVelocity { get; set; } = 7f;
        public RigidbodyConstraints constraints { get; set; }
        public CollisionDetectionMode collisionDetectionMode { get; set; }
        public RigidbodyInterpolation interpolation { get; set; }
        public Vector3 position { get => transform.position; set => transform.position = value; }
        public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

        public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
        {
            if (isKinematic) return;
            // Unlike Unity, no mode scales by the time step: Force and Impulse add force/mass to
            // velocity, and Acceleration and VelocityChange add force as is, so (2,0,0) on mass 2
            // adds (1,0,0).
            velocity += mode == ForceMode.VelocityChange || mode == ForceMode.Acceleration ? force : force / mass;
        }
        public void AddForce(float x, float y, float z) => AddForce(new Vector3(x, y, z));
        public void AddRelativeForce(Vector3 force, ForceMode mode = ForceMode.Force) => AddForce(transform.rotation * force, mode);
        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            if (!isKinematic) angularVelocity += mode == ForceMode.VelocityChange ? torque : torque / mass;
        }
        /// <summary>
        /// Moves the transform at once, where Unity moves the body in the next physics step.
        /// </summary>
        public void MovePosition(Vector3 p) => transform.position = p;
        public bool IsSleeping() => velocity.magnitude < Physics.sleepThreshold && angularVelocity.magnitude < Physics.sleepThreshold;
        public void Sleep() { velocity = Vector3.zero; angularVelocity = Vector3.zero; }
        public void WakeUp() { }
    }

    public class PhysicMaterial : Object
    {
        public PhysicMaterial() { }
        public PhysicMaterial(string name) { this.name = name; }
        public float bounciness { get; set; }
        public float dynamicFriction { get; set; } = 0.6f;
        public float staticFriction { get; set; } = 0.6f;
    }

    public class Collider : Component
    {
        bool enabledValue = true;
        public bool enabled { get => enabledValue; set => enabledValue = value; }
        public bool isTrigger { get; set; }
        public PhysicMaterial material { get; set; }
        public PhysicMaterial sharedMaterial { get => material; set => material = value; }
        public Rigidbody attachedRigidbody => GetComponent<Rigidbody>();
        internal virtual bool Holds(float x, float z)
        {
            Vector3 p = transform.position;
            return (p.x - x) * (p.x - x) + (p.z - z) * (p.z - z) <= 0.25f;
        }
    }

    public class SphereCollider : Collider
    {
        public float radius { get; set; } = 0.5f;
        public Vector3 center { get; set; }
        internal override bool Holds(float x, float z)
        {
            Vector3 p = transform.position + center;
            return (p.x - x) * (p.x - x) + (p.z - z) * (p.z - z) <= radius * radius;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 size { get; set; } = Vector3.one;
        public Vector3 center { get; set; }
        internal override bool Holds(float x, float z)
        {
            Vector3 p = transform.position + center;
            return System.Math.Abs(p.x - x) <= size.x / 2 && System.Math.Abs(p.z - z) <= size.z / 2;
        }
    }

    public class MeshCollider : Collider { public bool convex { get; set; } }
    public class CapsuleCollider : Collider { public float radius { get; set; } = 0.5f; }

    public struct ContactPoint
    {
        public Vector3 point { get; internal set; }
        public Vector3 normal { get; internal set; }
    }

    public class Collision
    {
        internal Collision(GameObject other) { gameObject = other; }
        public GameObject gameObject { get; }
        public Transform transform => gameObject.transform;
        public Collider collider => gameObject.GetComponent<Collider>();
        public Rigidbody rigidbody => gameObject.GetComponent<Rigidbody>();
        /// <summary>
        /// Only the other body's velocity, not the difference of the two velocities as in Unity.
        /// </summary>
        public Vector3 relativeVelocity => rigidbody != null ? rigidbody.velocity : Vector3.zero;
        /// <summary>
        /// One contact at the other object's position with a zero normal, not Unity's real contact
        /// points.
        /// </summary>
        public ContactPoint[] contacts => new[] { new ContactPoint { point = gameObject.transform.position } };
    }

    public struct Ray
    {
        public Vector3 origin { get; }
        public Vector3 direction { get; }
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Transform transform => collider?.transform;
        public Rigidbody rigidbody => collider?.attachedRigidbody;
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public static class Physics
    {
        public static float sleepThreshold { get; set; } = 0.005f;
        public static Vector3 gravity { get; set; } = new Vector3(0, -9.81f, 0);
        public static float bounceThreshold { get; set; } = 2f;

        /// <summary>The nearest active collider whose x/z footprint holds the ray's point.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance = Mathf.Infinity, int layerMask = -1)
        {
            // Unlike Unity, direction and layerMask are ignored, and the hit point is the
            // collider's position, not a point on its surface.
            hit = default;
            Collider best = null;
            foreach (GameObject go in EngineHost.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                foreach (Collider c in go.GetComponents<Collider>())
                    if (c.enabled && c.Holds(ray.origin.x, ray.origin.z)
                        && (best == null || c.transform.position.y > best.transform.position.y))
                        best = c;
            }
            if (best == null) return false;
            Vector3 p = best.transform.position;
            hit = new RaycastHit { collider = best, point = p, distance = ray.origin.y - p.y };
            return hit.distance <= maxDistance;
        }
        public static bool Raycast(Ray ray, float maxDistance = Mathf.Infinity) => Raycast(ray, out _, maxDistance);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit, float maxDistance = Mathf.Infinity)
            => Raycast(new Ray(origin, direction), out hit, maxDistance);
        public static void IgnoreLayerCollision(int a, int b, bool ignore = true) { }
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public TouchPhase phase { get; set; }
        public int tapCount { get; set; }
    }

    public enum KeyCode { None = 0, Backspace = 8, Return = 13, Escape = 27, Space = 32, A = 97, Mouse0 = 323 }

    public static class Input
    {
        static List<Touch> nextTouches = new List<Touch>(), touchesNow = new List<Touch>();
        static HashSet<KeyCode> nextKeys = new HashSet<KeyCode>(), keysNow = new HashSet<KeyCode>();
        public static bool multiTouchEnabled { get; set; } = true;

        /// <summary>Host: a touch seen by the game during the next frame.</summary>
        public static void AddTouch(Vector2 position, TouchPhase phase, Vector2 delta = default)
            => nextTouches.Add(new Touch { position = position, phase = phase, deltaPosition = delta, tapCount = 1 });
        /// <summary>Host: a key pressed during the next frame.</summary>
        public static void PressKey(KeyCode key) => nextKeys.Add(key);

        internal static void BeginFrame()
        {
            touchesNow = nextTouches; nextTouches = new List<Touch>();
            keysNow = nextKeys; nextKeys = new HashSet<KeyCode>();
        }
        internal static void EndFrame() { touchesNow.Clear(); keysNow.Clear(); }
        internal static void Reset() { nextTouches.Clear(); touchesNow.Clear(); nextKeys.Clear(); keysNow.Clear(); }

        public static int touchCount => touchesNow.Count;
        public static Touch[] touches => touchesNow.ToArray();
        public static Touch GetTouch(int index) => touchesNow[index];
        public static bool GetKeyDown(KeyCode key) => keysNow.Contains(key);
        /// <summary>
        /// Same as GetKeyDown here: a key counts as held only in the frame it was pressed.
        /// </summary>
        public static bool GetKey(KeyCode key) => keysNow.Contains(key);
        /// <summary>
        /// Always false here.
        /// </summary>
        public static bool GetKeyUp(KeyCode key) => false;
        public static Vector3 mousePosition => touchesNow.Count > 0 ? (Vector3)touchesNow[0].position : Vector3.zero;
        public static bool GetMouseButtonDown(int button) => button == 0 && touchesNow.Any(t => t.phase == TouchPhase.Began);
        public static bool GetMouseButton(int button) => button == 0 && touchesNow.Any(t => t.phase != TouchPhase.Ended);
        public static bool GetMouseButtonUp(int button) => button == 0 && touchesNow.Any(t => t.phase == TouchPhase.Ended);
        public static float GetAxis(string axis) => 0f;
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Unity gives null when no enabled camera is tagged MainCamera; this stub falls back to
        /// any enabled camera.
        /// </summary>
        public static Camera main => Object.FindObjectsOfType<Camera>().OrderBy(c => c.CompareTag("MainCamera") ? 0 : 1).FirstOrDefault(c => c.enabled);
        public float fieldOfView { get; set; } = 60f;
        public float orthographicSize { get; set; } = 5f;
        public bool orthographic { get; set; }
        public Color backgroundColor { get; set; }

        public Ray ScreenPointToRay(Vector3 p) => new Ray(new Vector3(p.x / 100f, 100f, p.y / 100f), Vector3.down);
        public Vector3 ScreenToWorldPoint(Vector3 p) => new Vector3(p.x / 100f, 0f, p.y / 100f);
        public Vector3 WorldToScreenPoint(Vector3 w) => new Vector3(w.x * 100f, w.z * 100f, 0f);
        public Vector3 ScreenToViewportPoint(Vector3 p) => new Vector3(p.x / Screen.width, p.y / Screen.height, 0f);
    }
}
