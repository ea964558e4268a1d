// Stand-in for Unity's Mathf, Random, Vector2, Vector3, Quaternion and Rect (the engine is not available here).
namespace UnityEngine {
    public static class Mathf {
        public static int Max(int a, int b) {
            return a > b ? a : b;
        }

        public static int Min(int a, int b) {
            return a < b ? a : b;
        }

        public static float Min(float a, float b) {
            return a < b ? a : b;
        }

        public static int Clamp(int value, int min, int max) {
            return value < min ? min : (value > max ? max : value);
        }

        public static int FloorToInt(float f) {
            return (int)System.Math.Floor(f);
        }

        public static float Floor(float f) {
            return (float)System.Math.Floor(f);
        }
    }

    public static class Random {
        private static System.Random generator = new System.Random();

        /// <summary>
        /// Lies from 0 up to but not including 1 here, while Unity's Random.value can also return
        /// 1.
        /// </summary>
        public static float value {
            get { return (float)generator.NextDouble(); }
        }

        public static int Range(int minInclusive, int maxExclusive) {
            return generator.Next(minInclusive, maxExclusive);
        }

        /// <summary>
        /// Never returns maxInclusive itself, because NextDouble stays below 1, whereas Unity's
        /// float Range can return its max.
        /// </summary>
        public static float Range(float minInclusive, float maxInclusive) {
            return minInclusive + (float)generator.NextDouble() * (maxInclusive - minInclusive);
        }
    }

    public struct Vector2 {
        public float x;
        public float y;

        public Vector2(float x, float y) {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3 {
        public float x;
        public float y;
        public float z;

        public Vector3(float x, float y, float z) {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static Vector3 operator +(Vector3 a, Vector3 b) {
            return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        }

        public static Vector3 operator -(Vector3 a, Vector3 b) {
            return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        }

        public static Vector3 operator *(Vector3 a, float d) {
            return new Vector3(a.x * d, a.y * d, a.z * d);
        }
    }

    // Keeps the Euler angles it was made from (not normalized) instead of the four components.
    public struct Quaternion {
        private Vector3 euler;

        public static Quaternion identity {
            get { return new Quaternion(); }
        }

        public Vector3 eulerAngles {
            get { return euler; }
        }

        public static Quaternion Euler(float x, float y, float z) {
            return new Quaternion { euler = new Vector3(x, y, z) };
        }
    }

    public struct Rect {
    }
}
