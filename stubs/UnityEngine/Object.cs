// Engine stand-in: a plain replacement for the Unity engine's objects, components and transforms,
// written for the game's scripts in src/ to run here. Nothing is drawn; see Engine.cs for the loop.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Base of everything the engine owns. A destroyed object compares equal to null, as in the
    /// engine.
    /// </summary>
    public class Object
    {
        internal bool m_isDestroyed;
        string m_name;

        public virtual string name
        {
            get { return m_name; }
            set { m_name = value; }
        }

        public static bool operator ==(Object _a, Object _b)
        {
            bool aIsNull = (object)_a == null || _a.m_isDestroyed;
            bool bIsNull = (object)_b == null || _b.m_isDestroyed;
            return aIsNull || bIsNull ? aIsNull && bIsNull : ReferenceEquals(_a, _b);
        }

        public static bool operator !=(Object _a, Object _b)
        {
            return !(_a == _b);
        }

        public override bool Equals(object _other)
        {
            return this == (_other as Object);
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public static T Instantiate<T>(T _original) where T : Object
        {
            Transform source = ObjectOf(_original).transform;
            return Instantiate(_original, source.position, source.rotation);
        }

        /// <summary>
        /// Clones the object with its children, components and field values. Fields that point
        /// inside the clone are pointed at the clones; the clone's components wake once all is
        /// copied.
        /// </summary>
        public static T Instantiate<T>(T _original, Vector3 _position, Quaternion _rotation) where T : Object
        {
            var clones = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            Engine.s_holdAwake++;
            GameObject root = CloneTree(ObjectOf(_original), clones);
            root.name += "(Clone)";
            root.transform.position = _position;
            root.transform.rotation = _rotation;
            foreach (var pair in clones.Where(_p => _p.Key is Component && !(_p.Key is Transform)).ToList())
            {
                for (var type = pair.Key.GetType(); type != typeof(Component); type = type.BaseType)
                {
                    // Every instance field is copied here, private ones included; Unity copies
                    // only the fields it serializes, so the others start at their defaults there.
                    foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        object value = field.GetValue(pair.Key);
                        if (value is Object reference && clones.TryGetValue(reference, out Object clone))
                        {
                            value = clone;
                        }
                        field.SetValue(pair.Value, value);
                    }
                }
            }
            Engine.s_holdAwake--;
            Engine.FlushAwake();
            return (T)clones[_original];
        }

        static GameObject ObjectOf(Object _original)
        {
            return _original as GameObject ?? ((Component)_original).gameObject;
        }

        static GameObject CloneTree(GameObject _source, Dictionary<Object, Object> _clones)
        {
            var clone = new GameObject(_source.name) { tag = _source.tag, layer = _source.layer };
            _clones[_source] = clone;
            _clones[_source.transform] = clone.transform;
            clone.transform.localPosition = _source.transform.localPosition;
            clone.transform.localRotation = _source.transform.localRotation;
            clone.transform.localScale = _source.transform.localScale;
            foreach (var component in _source.m_components.Skip(1))
            {
                _clones[component] = clone.Attach((Component)System.Activator.CreateInstance(component.GetType()));
            }
            foreach (var child in _source.transform.m_children)
            {
                CloneTree(child.gameObject, _clones).transform.parent = clone.transform;
            }
            return clone;
        }

        /// <summary>
        /// Takes effect at the end of the frame, and takes the object's children with it.
        /// </summary>
        public static void Destroy(GameObject _object)
        {
            // Only a whole GameObject can be destroyed here; Unity's Destroy also takes a
            // component or an asset, and an optional delay.
            Engine.s_toDestroy.Add(_object);
        }

        public static T FindObjectOfType<T>() where T : Component
        {
            return FindObjectsOfType<T>().FirstOrDefault();
        }

        public static T[] FindObjectsOfType<T>() where T : Component
        {
            return Engine.s_objects.SelectMany(_o => _o.m_components).OfType<T>().ToArray();
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public int layer;
        internal List<Component> m_components = new List<Component>();
        internal bool m_prefab;

        public GameObject(string _name = "GameObject")
        {
            name = _name;
            Attach(new Transform());
            Engine.s_objects.Add(this);
        }

        public Transform transform
        {
            get { return (Transform)m_components[0]; }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = Attach(new T());
            Engine.FlushAwake();
            return component;
        }

        internal T Attach<T>(T _component) where T : Component
        {
            _component.m_gameObject = this;
            m_components.Add(_component);
            if (_component is MonoBehaviour behaviour)
            {
                Engine.s_toAwake.Add(behaviour);
            }
            return _component;
        }

        public T GetComponent<T>() where T : Component
        {
            return m_components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return GetComponentsInChildren<T>().FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return m_components.OfType<T>().Concat(transform.m_children.SelectMany(_c => _c.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        public static GameObject FindGameObjectWithTag(string _tag)
        {
            // A tag that no object carries, or one that is not defined, gives null here; Unity
            // throws for a tag that is not defined.
            return Engine.s_objects.FirstOrDefault(_o => _o.tag == _tag);
        }

        /// <summary>
        /// Calls the method on each behaviour of this object that has one, private or not.
        /// </summary>
        public void SendMessage(string _methodName, object _value = null)
        {
            foreach (var behaviour in m_components.OfType<MonoBehaviour>().ToList())
            {
                Engine.Call(behaviour, _methodName, _value);
            }
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_started;

        public GameObject gameObject
        {
            get { return m_gameObject; }
        }

        public Transform transform
        {
            get { return m_gameObject.transform; }
        }

        public string tag
        {
            get { return m_gameObject.tag; }
        }

        /// <summary>
        /// Setting a component's name here writes the base field and leaves the object's name as it
        /// is; in Unity it renames the GameObject.
        /// </summary>
        public override string name
        {
            get { return m_gameObject.name; }
        }

        public T GetComponent<T>() where T : Component
        {
            return m_gameObject.GetComponent<T>();
        }

        public T GetComponentInChildren<T>() where T : Component
        {
            return m_gameObject.GetComponentInChildren<T>();
        }

        public T[] GetComponentsInChildren<T>() where T : Component
        {
            return m_gameObject.GetComponentsInChildren<T>();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
    }

    /// <summary>
    /// World position and rotation follow the parent; scale stays local.
    /// </summary>
    public class Transform : Component
    {
        internal Transform m_parent;
        internal List<Transform> m_children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return m_parent; }
            // Only the parent changes here and the local values are kept, so the world position
            // moves with the new parent; Unity's parent setter keeps the world position.
            set
            {
                m_parent?.m_children.Remove(this);
                m_parent = value;
                m_parent?.m_children.Add(this);
            }
        }

        public Vector3 position
        {
            get { return m_parent == null ? localPosition : m_parent.position + m_parent.rotation * localPosition; }
            set { localPosition = m_parent == null ? value : m_parent.rotation.Inverse() * (value - m_parent.position); }
        }

        public Quaternion rotation
        {
            get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
            set { localRotation = m_parent == null ? value : m_parent.rotation.Inverse() * value; }
        }

        public Vector3 right
        {
            get { return rotation * new Vector3(1, 0, 0); }
        }

        public Vector3 up
        {
            get { return rotation * Vector3.up; }
        }

        public void Rotate(float _x, float _y, float _z)
        {
            localRotation = localRotation * Quaternion.Euler(_x, _y, _z);
        }
    }
}
