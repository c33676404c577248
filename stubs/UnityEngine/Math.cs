// Engine stand-in: the Unity engine's math types, with the members the game's scripts call.
// Rotations are about z alone, which is all a 2D game uses.
namespace UnityEngine
{
    public struct Vector2
    {
        public float x;
        public float y;

        public Vector2(float _x, float _y)
        {
            x = _x;
            y = _y;
        }

        public static Vector2 right { get { return new Vector2(1, 0); } }
        public static Vector2 left { get { return new Vector2(-1, 0); } }

        public float magnitude
        {
            get { return System.MathF.Sqrt(x * x + y * y); }
        }

        public Vector2 normalized
        {
            get { return magnitude > 1e-5f ? this / magnitude : new Vector2(); }
        }

        public static Vector2 operator +(Vector2 _a, Vector2 _b) { return new Vector2(_a.x + _b.x, _a.y + _b.y); }
        public static Vector2 operator -(Vector2 _a, Vector2 _b) { return new Vector2(_a.x - _b.x, _a.y - _b.y); }
        public static Vector2 operator -(Vector2 _a) { return new Vector2(-_a.x, -_a.y); }
        public static Vector2 operator *(Vector2 _a, float _d) { return new Vector2(_a.x * _d, _a.y * _d); }
        public static Vector2 operator /(Vector2 _a, float _d) { return new Vector2(_a.x / _d, _a.y / _d); }
        public static implicit operator Vector2(Vector3 _v) { return new Vector2(_v.x, _v.y); }
        public static implicit operator Vector3(Vector2 _v) { return new Vector3(_v.x, _v.y, 0); }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F2}, {1:F2})", x, y);
        }
    }

    public struct Vector3
    {
        public float x;
        public float y;
        public float z;

        public Vector3(float _x, float _y, float _z = 0)
        {
            x = _x;
            y = _y;
            z = _z;
        }

        public static Vector3 one { get { return new Vector3(1, 1, 1); } }
        public static Vector3 up { get { return new Vector3(0, 1, 0); } }
        public static Vector3 down { get { return new Vector3(0, -1, 0); } }
        public static Vector3 forward { get { return new Vector3(0, 0, 1); } }
        public static Vector3 back { get { return new Vector3(0, 0, -1); } }

        public float magnitude
        {
            get { return System.MathF.Sqrt(x * x + y * y + z * z); }
        }

        public Vector3 normalized
        {
            get { return magnitude > 1e-5f ? this / magnitude : new Vector3(); }
        }

        public static Vector3 Lerp(Vector3 _a, Vector3 _b, float _t)
        {
            return _a + (_b - _a) * Mathf.Clamp01(_t);
        }

        public static Vector3 operator +(Vector3 _a, Vector3 _b) { return new Vector3(_a.x + _b.x, _a.y + _b.y, _a.z + _b.z); }
        public static Vector3 operator -(Vector3 _a, Vector3 _b) { return new Vector3(_a.x - _b.x, _a.y - _b.y, _a.z - _b.z); }
        public static Vector3 operator -(Vector3 _a) { return new Vector3(-_a.x, -_a.y, -_a.z); }
        public static Vector3 operator *(Vector3 _a, float _d) { return new Vector3(_a.x * _d, _a.y * _d, _a.z * _d); }
        public static Vector3 operator *(float _d, Vector3 _a) { return _a * _d; }
        public static Vector3 operator /(Vector3 _a, float _d) { return new Vector3(_a.x / _d, _a.y / _d, _a.z / _d); }

        public override string ToString()
        {
            return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
        }
    }

    /// <summary>
    /// A rotation about z, kept as its angle in degrees.
    /// </summary>
    public struct Quaternion
    {
        float m_angle;

        public static Quaternion identity { get { return new Quaternion(); } }

        public static Quaternion Euler(float _x, float _y, float _z)
        {
            return new Quaternion { m_angle = _z };
        }

        public Vector3 eulerAngles
        {
            get { return new Vector3(0, 0, (m_angle % 360 + 360) % 360); }
        }

        internal Quaternion Inverse()
        {
            return Euler(0, 0, -m_angle);
        }

        public static Quaternion operator *(Quaternion _a, Quaternion _b)
        {
            return Euler(0, 0, _a.m_angle + _b.m_angle);
        }

        public static Vector3 operator *(Quaternion _q, Vector3 _v)
        {
            float radians = _q.m_angle * System.MathF.PI / 180;
            float cos = System.MathF.Cos(radians);
            float sin = System.MathF.Sin(radians);
            return new Vector3(_v.x * cos - _v.y * sin, _v.x * sin + _v.y * cos, _v.z);
        }
    }

    public struct Color
    {
        public float r;
        public float g;
        public float b;
        public float a;

        public Color(float _r, float _g, float _b, float _a = 1)
        {
            r = _r;
            g = _g;
            b = _b;
            a = _a;
        }

        public static Color white { get { return new Color(1, 1, 1); } }
        public static Color red { get { return new Color(1, 0, 0); } }
        public static Color green { get { return new Color(0, 1, 0); } }
        public static Color black { get { return new Color(0, 0, 0); } }

        public static Color Lerp(Color _a, Color _b, float _t)
        {
            _t = Mathf.Clamp01(_t);
            return new Color(_a.r + (_b.r - _a.r) * _t, _a.g + (_b.g - _a.g) * _t, _a.b + (_b.b - _a.b) * _t, _a.a + (_b.a - _a.a) * _t);
        }
    }

    public static class Mathf
    {
        public const float Rad2Deg = 57.29578f;

        public static float Clamp(float _value, float _min, float _max) { return _value < _min ? _min : _value > _max ? _max : _value; }
        public static int Clamp(int _value, int _min, int _max) { return _value < _min ? _min : _value > _max ? _max : _value; }
        public static float Clamp01(float _value) { return Clamp(_value, 0, 1); }
        public static float Lerp(float _a, float _b, float _t) { return _a + (_b - _a) * Clamp01(_t); }
        public static float Atan2(float _y, float _x) { return System.MathF.Atan2(_y, _x); }
        public static float Sin(float _f) { return System.MathF.Sin(_f); }
        public static float Abs(float _f) { return System.MathF.Abs(_f); }
        public static int RoundToInt(float _f) { return (int)System.MathF.Round(_f); }

        /// <summary>
        /// Turns from current toward target by at most maxDelta degrees, the short way round.
        /// </summary>
        public static float MoveTowardsAngle(float _current, float _target, float _maxDelta)
        {
            float delta = ((_target - _current) % 360 + 540) % 360 - 180;
            return _current + Clamp(delta, -_maxDelta, _maxDelta);
        }
    }

    /// <summary>
    /// Seeded, so that a run repeats.
    /// </summary>
    public static class Random
    {
        static System.Random s_random = new System.Random(0);

        public static void InitState(int _seed)
        {
            s_random = new System.Random(_seed);
        }

        public static float value
        {
            get { return (float)s_random.NextDouble(); }
        }

        public static float Range(float _min, float _max)
        {
            return _min + value * (_max - _min);
        }
    }

    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask _mask) { return _mask.value; }
        public static implicit operator LayerMask(int _value) { return new LayerMask { value = _value }; }
    }
}
