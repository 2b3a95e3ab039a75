// Stand-in for the Unity engine's math and color types (UnityEngine): only the members this project
// calls, under Unity's names; System.Numerics does the rotations.
using System;
using N = System.Numerics;

namespace UnityEngine
{
    public record struct Vector2(float x, float y)
    {
        public static implicit operator Vector2(Vector3 v) => new Vector2(v.x, v.y);
    }

    public record struct Vector3(float x, float y, float z = 0)
    {
        public static Vector3 zero => default;
        public static Vector3 forward => new Vector3(0, 0, 1);

        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);

        /// <summary>
        /// Makes the length 1; a vector too short for that becomes zero, as in Unity.
        /// </summary>
        public void Normalize()
        {
            float length = MathF.Sqrt(x * x + y * y + z * z);
            this = length > 1e-5f ? this * (1 / length) : zero;
        }

        internal N.Vector3 ToNumerics() => new N.Vector3(x, y, z);
    }

    public record struct Vector3Int(int x, int y, int z = 0)
    {
        public static Vector3Int up => new Vector3Int(0, 1);
        public static Vector3Int down => new Vector3Int(0, -1);
        public static Vector3Int left => new Vector3Int(-1, 0);
        public static Vector3Int right => new Vector3Int(1, 0);

        public static Vector3Int operator +(Vector3Int a, Vector3Int b) => new Vector3Int(a.x + b.x, a.y + b.y, a.z + b.z);
        public static implicit operator Vector3(Vector3Int v) => new Vector3(v.x, v.y, v.z);
    }

    /// <summary>
    /// Euler angles in degrees, applied z first, then x, then y, as in Unity.
    /// </summary>
    public struct Quaternion
    {
        private N.Quaternion q_;

        public static Quaternion Euler(float x, float y, float z)
        {
            return new Quaternion { q_ = N.Quaternion.CreateFromYawPitchRoll(y * Mathf.Deg2Rad, x * Mathf.Deg2Rad, z * Mathf.Deg2Rad) };
        }

        /// <summary>
        /// Z toward forward and Y as near upwards as it can be; with upwards along forward or zero, no turn.
        /// </summary>
        public static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
        {
            N.Vector3 f = N.Vector3.Normalize(forward.ToNumerics());
            N.Vector3 r = N.Vector3.Cross(upwards.ToNumerics(), f);
            if (r.LengthSquared() < 1e-10f)
            {
                return Euler(0, 0, 0);
            }
            r = N.Vector3.Normalize(r);
            N.Vector3 u = N.Vector3.Cross(f, r);
            return new Quaternion { q_ = N.Quaternion.CreateFromRotationMatrix(new N.Matrix4x4(r.X, r.Y, r.Z, 0, u.X, u.Y, u.Z, 0, f.X, f.Y, f.Z, 0, 0, 0, 0, 1)) };
        }

        public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion { q_ = a.q_ * b.q_ };

        /// <summary>
        /// Each angle from 0 to 360.
        /// </summary>
        public Vector3 eulerAngles
        {
            get
            {
                N.Quaternion q = q_;
                float x = MathF.Asin(Math.Clamp(-2 * (q.Y * q.Z - q.W * q.X), -1, 1));
                float y = MathF.Atan2(2 * (q.X * q.Z + q.W * q.Y), 1 - 2 * (q.X * q.X + q.Y * q.Y));
                float z = MathF.Atan2(2 * (q.X * q.Y + q.W * q.Z), 1 - 2 * (q.X * q.X + q.Z * q.Z));
                return new Vector3(Degrees(x), Degrees(y), Degrees(z));
            }
        }

        private static float Degrees(float radians) => (radians * Mathf.Rad2Deg % 360 + 360) % 360;
    }

    public static class Mathf
    {
        public const float Rad2Deg = 180 / MathF.PI;
        public const float Deg2Rad = MathF.PI / 180;

        public static float Acos(float f) => MathF.Acos(f);
        public static float Clamp01(float value) => Math.Clamp(value, 0, 1);
    }

    public record struct Color(float r, float g, float b, float a = 1)
    {
        public static Color white => new Color(1, 1, 1);

        public static Color operator *(Color a, Color b) => new Color(a.r * b.r, a.g * b.g, a.b * b.b, a.a * b.a);
    }
}
