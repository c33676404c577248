// Engine stand-in: time, input set by the host, cameras, levels, resources, animation clips with
// events, sound and renderers, in place of the Unity engine's. Nothing is drawn or heard: a sound
// and a log line are written to standard output.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        public static float deltaTime = 1.0f / 60.0f;
        public static float fixedDeltaTime = 1.0f / 60.0f;
        public static float timeSinceLevelLoad;
    }

    public enum KeyCode
    {
        None,
        Escape,
        Space,
        Return,
        A,
        S,
        D,
        W
    }

    /// <summary>
    /// The host sets the axes, the pointer and the button, and presses keys for the next frame.
    /// </summary>
    public static class Input
    {
        public static float Horizontal;
        public static float Vertical;
        public static bool MouseButton;
        public static Vector3 mousePosition;
        static HashSet<KeyCode> s_pressed = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_down = new HashSet<KeyCode>();

        public static void PressKey(KeyCode _key)
        {
            s_pressed.Add(_key);
        }

        internal static void Reset()
        {
            Horizontal = Vertical = 0;
            MouseButton = false;
            mousePosition = new Vector3();
            s_pressed.Clear();
        }

        internal static void BeginFrame()
        {
            (s_down, s_pressed) = (s_pressed, s_down);
        }

        internal static void EndFrame()
        {
            s_down.Clear();
        }

        public static float GetAxis(string _axis)
        {
            return _axis == "Horizontal" ? Horizontal : _axis == "Vertical" ? Vertical : 0;
        }

        public static bool GetMouseButton(int _button)
        {
            return _button == 0 && MouseButton;
        }

        public static bool GetKeyDown(KeyCode _key)
        {
            return s_down.Contains(_key);
        }

        public static bool anyKeyDown
        {
            get { return s_down.Count > 0; }
        }
    }

    public static class Screen
    {
        public static int width = 640;
        public static int height = 480;
    }

    /// <summary>
    /// Orthographic, over the fixed screen size.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 7.5f;

        public static Camera main
        {
            get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(_c => _c.enabled && _c.tag == "MainCamera"); }
        }

        public Vector3 ScreenToWorldPoint(Vector3 _screen)
        {
            float unitsPerPixel = 2 * orthographicSize / Screen.height;
            return transform.position + new Vector3((_screen.x - Screen.width / 2.0f) * unitsPerPixel, (_screen.y - Screen.height / 2.0f) * unitsPerPixel, _screen.z);
        }
    }

    public static class Application
    {
        /// <summary>
        /// At the end of the frame every scene object goes and the scene registered under the name
        /// is built.
        /// </summary>
        public static void LoadLevel(string _name)
        {
            Engine.s_levelToLoad = _name;
        }

        public static void Quit()
        {
            Engine.HasQuit = true;
        }
    }

    public static class Resources
    {
        static Dictionary<string, Object> s_assets = new Dictionary<string, Object>();

        public static void Register(string _path, Object _asset)
        {
            s_assets[_path] = _asset;
        }

        public static T Load<T>(string _path) where T : Object
        {
            return s_assets.TryGetValue(_path, out Object asset) ? asset as T : null;
        }
    }

    public static class Debug
    {
        public static void Log(object _message)
        {
            System.Console.WriteLine(_message);
        }
    }

    /// <summary>
    /// The engine draws gizmos only in its editor, so these do nothing.
    /// </summary>
    public static class Gizmos
    {
        public static Color color;
        public static void DrawWireSphere(Vector3 _center, float _radius) { }
        public static void DrawLine(Vector3 _from, Vector3 _to) { }
    }

    [System.AttributeUsage(System.AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : System.Attribute
    {
        public RequireComponent(System.Type _type) { }
    }

    public struct AnimationEvent
    {
        public float time;
        public string functionName;
    }

    public class AnimationClip : Object
    {
        public float length;
        public AnimationEvent[] events = new AnimationEvent[0];
    }

    /// <summary>
    /// Plays one clip at a time; when the clip passes an event's time, the event's method is called
    /// on the object's behaviours.
    /// </summary>
    public class Animation : Behaviour
    {
        Dictionary<string, AnimationClip> m_clips;
        AnimationClip m_playing;
        float m_time;

        public void AddClip(AnimationClip _clip, string _name)
        {
            (m_clips ??= new Dictionary<string, AnimationClip>())[_name] = _clip;
        }

        public void Play(string _name)
        {
            if (m_clips != null && m_clips.TryGetValue(_name, out AnimationClip clip))
            {
                m_playing = clip;
                m_time = 0;
            }
        }

        internal void Advance(float _deltaTime)
        {
            if (m_playing == null)
            {
                return;
            }
            AnimationClip clip = m_playing;
            float from = m_time;
            m_time += _deltaTime;
            if (m_time > clip.length)
            {
                m_playing = null;
            }
            foreach (var animationEvent in clip.events.Where(_e => _e.time >= from && _e.time < m_time))
            {
                gameObject.SendMessage(animationEvent.functionName);
            }
        }
    }

    /// <summary>
    /// Keeps its parameters; a trigger plays the clip added under the trigger's name, if any.
    /// </summary>
    public class Animator : Animation
    {
        Dictionary<string, object> m_parameters;

        Dictionary<string, object> Parameters
        {
            get { return m_parameters ??= new Dictionary<string, object>(); }
        }

        public void SetTrigger(string _name)
        {
            Parameters[_name] = true;
            Play(_name);
        }

        public void SetBool(string _name, bool _value) { Parameters[_name] = _value; }
        public void SetInteger(string _name, int _value) { Parameters[_name] = _value; }
        public bool GetBool(string _name) { return Parameters.TryGetValue(_name, out object value) && (bool)value; }
    }

    public class AudioClip : Object
    {
    }

    /// <summary>
    /// Writes each sound it plays as a line: the source's object and the clip's name.
    /// </summary>
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip _clip, float _volume = 1.0f)
        {
            System.Console.WriteLine("[" + name + "] plays " + _clip.name);
        }
    }

    public class Renderer : Behaviour
    {
    }

    public class Sprite : Object
    {
    }

    public class SpriteRenderer : Renderer
    {
        public Color color = Color.white;
        public Sprite sprite;
    }

    public class Material : Object
    {
        public Vector2 mainTextureOffset;
    }

    public class MeshRenderer : Renderer
    {
        Material m_material;

        /// <summary>
        /// A material of this renderer's own.
        /// </summary>
        public Material material
        {
            get { return m_material ??= new Material(); }
        }
    }

    public class LineRenderer : Renderer
    {
        Vector3[] m_positions = new Vector3[0];

        public int positionCount
        {
            get { return m_positions.Length; }
        }

        public void SetVertexCount(int _count)
        {
            System.Array.Resize(ref m_positions, _count);
        }

        public void SetPosition(int _index, Vector3 _position)
        {
            m_positions[_index] = _position;
        }

        public Vector3 GetPosition(int _index)
        {
            return m_positions[_index];
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Behaviour
    {
        public string text = "";
    }
}
