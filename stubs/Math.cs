// Stand-in for the Unity engine's API: vectors, rotations, bounds and the maths helpers that the scripts use.
using System;
using Num = System.Numerics;

namespace UnityEngine {
    public struct Vector2 {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static Vector2 right => new Vector2(1, 0);
        public float magnitude => MathF.Sqrt(x * x + y * y);
        public Vector2 normalized => magnitude > 0 ? this / magnitude : this;
        public static float Dot(Vector2 a, Vector2 b) => a.x * b.x + a.y * b.y;
        public static float Distance(Vector2 a, Vector2 b) => (a - b).magnitude;
        public static float Angle(Vector2 from, Vector2 to) {
            float m = from.magnitude * to.magnitude;
            return m == 0 ? 0 : MathF.Acos(Math.Clamp(Dot(from, to) / m, -1, 1)) * Mathf.Rad2Deg;
        }
        public static Vector2 operator +(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        public static Vector2 operator -(Vector2 a, Vector2 b) => new Vector2(a.x - b.x, a.y - b.y);
        public static Vector2 operator *(Vector2 a, float d) => new Vector2(a.x * d, a.y * d);
        public static Vector2 operator *(float d, Vector2 a) => a * d;
        public static Vector2 operator /(Vector2 a, float d) => new Vector2(a.x / d, a.y / d);
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3 {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
        public Vector3(float x, float y) : this(x, y, 0) { }
        public static Vector3 zero => new Vector3(0, 0, 0);
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 right => new Vector3(1, 0, 0);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 forward => new Vector3(0, 0, 1);
        public float magnitude => MathF.Sqrt(x * x + y * y + z * z);
        public static float Distance(Vector3 a, Vector3 b) => (a - b).magnitude;
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
        public static Vector3 operator *(float d, Vector3 a) => a * d;
        public static Vector3 operator /(Vector3 a, float d) => new Vector3(a.x / d, a.y / d, a.z / d);
        internal Num.Vector3 ToNumerics() => new Num.Vector3(x, y, z);
        internal static Vector3 From(Num.Vector3 v) => new Vector3(v.X, v.Y, v.Z);
    }

    public struct Quaternion {
        public float x, y, z, w;
        public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
        public static Quaternion identity => new Quaternion(0, 0, 0, 1);
        /// <summary>Rotation about z, then x, then y, in degrees.</summary>
        public static Quaternion Euler(float x, float y, float z) => EulerAngles(x * Mathf.Deg2Rad, y * Mathf.Deg2Rad, z * Mathf.Deg2Rad);
        public static Quaternion Euler(Vector3 euler) => Euler(euler.x, euler.y, euler.z);
        /// <summary>The same as Euler, in radians.</summary>
        public static Quaternion EulerAngles(float x, float y, float z) => From(Num.Quaternion.CreateFromYawPitchRoll(y, x, z));
        public static Quaternion Inverse(Quaternion q) => From(Num.Quaternion.Inverse(q.ToNumerics()));
        /// <summary>A rotation whose forward (z) axis points along forward, with its up axis toward up.</summary>
        public static Quaternion LookRotation(Vector3 forward, Vector3 up) {
            // A zero forward gives NaN components here, whereas Unity returns the identity
            // rotation.
            var f = Num.Vector3.Normalize(forward.ToNumerics());
            var r = Num.Vector3.Cross(up.ToNumerics(), f);
            r = r.LengthSquared() < 1e-12f ? Num.Vector3.UnitX : Num.Vector3.Normalize(r);
            var u = Num.Vector3.Cross(f, r);
            return From(Num.Quaternion.CreateFromRotationMatrix(new Num.Matrix4x4(
                r.X, r.Y, r.Z, 0, u.X, u.Y, u.Z, 0, f.X, f.Y, f.Z, 0, 0, 0, 0, 1)));
        }
        public static Quaternion operator *(Quaternion a, Quaternion b) => From(Num.Quaternion.Concatenate(b.ToNumerics(), a.ToNumerics()));
        public static Vector3 operator *(Quaternion q, Vector3 v) => Vector3.From(Num.Vector3.Transform(v.ToNumerics(), q.ToNumerics()));
        Num.Quaternion ToNumerics() => new Num.Quaternion(x, y, z, w);
        static Quaternion From(Num.Quaternion q) => new Quaternion(q.X, q.Y, q.Z, q.W);
    }

    public static class Mathf {
        public const float Infinity = float.PositiveInfinity;
        public const float Deg2Rad = MathF.PI / 180f;
        public const float Rad2Deg = 57.29578f;
        public static float Atan2(float y, float x) => MathF.Atan2(y, x);
    }

    public static class Random {
        static readonly System.Random generator = new System.Random();
        /// <summary>An int from min up to max, max excluded; min when max is not above it.</summary>
        public static int Range(int min, int max) => max > min ? generator.Next(min, max) : min;
        /// <summary>A float from min to max, both included.</summary>
        public static float Range(float min, float max) => min + (float)generator.NextDouble() * (max - min);
    }

    public struct Bounds {
        public Vector3 center, size;
        public Bounds(Vector3 center, Vector3 size) { this.center = center; this.size = size; }
        public Vector3 extents => size * 0.5f;
    }

    /// <summary>Points on the side the normal faces have a positive distance.</summary>
    public struct Plane {
        public Vector3 normal;
        public float distance;
        /// <summary>
        /// The normal is stored as given, whereas Unity's Plane constructor normalizes it.
        /// </summary>
        public Plane(Vector3 normal, float distance) { this.normal = normal; this.distance = distance; }
    }

    public static class GeometryUtility {
        /// <summary>The six planes of an orthographic camera's view box, facing inward.</summary>
        public static Plane[] CalculateFrustumPlanes(Camera camera) {
            // Every camera is treated as orthographic here. Unity builds the planes from the
            // camera's projection, perspective included.
            Vector3 c = camera.transform.position;
            float h = camera.orthographicSize, w = h * camera.aspect;
            return new[] {
                new Plane(Vector3.right, w - c.x), new Plane(-Vector3.right, w + c.x),
                new Plane(Vector3.up, h - c.y), new Plane(-Vector3.up, h + c.y),
                new Plane(Vector3.forward, -(c.z + camera.nearClipPlane)), new Plane(-Vector3.forward, c.z + camera.farClipPlane)
            };
        }

        /// <summary>False when the box lies wholly on the outer side of any plane.</summary>
        public static bool TestPlanesAABB(Plane[] planes, Bounds bounds) {
            Vector3 c = bounds.center, e = bounds.extents;
            foreach (Plane p in planes) {
                Vector3 n = p.normal;
                float reach = MathF.Abs(n.x) * e.x + MathF.Abs(n.y) * e.y + MathF.Abs(n.z) * e.z;
                if (n.x * c.x + n.y * c.y + n.z * c.z + p.distance + reach < 0) {
                    return false;
                }
            }
            return true;
        }
    }
}
