// Stand-in for the Unity engine (a host program that this machine lacks), not Unity's code: scene
// objects, components and the transform hierarchy that the game's scripts call, doing the plain
// work with no rendering. World pose = the parent's pose applied to the local one (scale is kept,
// not applied).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        // Only GameObjects are copied: the whole tree and its components, at the same world pose.
        public static Object Instantiate(Object original)
        {
            var awake = new List<MonoBehaviour>();
            GameObject copy = ((GameObject)original).Copy(null, awake);
            awake.ForEach(HostLoop.Awake);
            return copy;
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static void Destroy(Object obj, float t = 0)
        {
            HostLoop.Destroy(obj, t);
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        // A template (from Resources.Load) is outside the scene: its behaviours never wake.
        internal bool _template;
        bool _active = true;

        public Transform transform { get; }
        public GameObject gameObject => this;
        public bool activeSelf => _active;
        internal bool activeInHierarchy => _active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public GameObject() : this("New Game Object") { }

        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            transform = components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform();
            transform.gameObject = this;
        }

        public void SetActive(bool value)
        {
            // Only the flag changes here. No OnEnable or OnDisable runs, although Unity calls them
            // on the object's behaviours when it is activated or deactivated.
            _active = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        internal Component AddComponent(Type type)
        {
            var component = (Component)Activator.CreateInstance(type);
            component.gameObject = this;
            _components.Add(component);
            if (!_template && component is MonoBehaviour behaviour) HostLoop.Awake(behaviour);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return _components.OfType<T>().FirstOrDefault();
        }

        internal GameObject Copy(Transform parent, List<MonoBehaviour> awake)
        {
            var copy = new GameObject(parent == null ? name + "(Clone)" : name, transform.GetType());
            copy._active = _active;
            copy.transform.localPosition = parent == null ? transform.position : transform.localPosition;
            copy.transform.localRotation = parent == null ? transform.rotation : transform.localRotation;
            copy.transform.localScale = transform.localScale;
            copy.transform.Attach(parent);
            foreach (Component component in _components)
            {
                Component clone = component.Clone();
                clone.gameObject = copy;
                copy._components.Add(clone);
                if (clone is MonoBehaviour behaviour) awake.Add(behaviour);
            }
            foreach (Transform child in transform._children) child.gameObject.Copy(copy.transform, awake);
            return copy;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform => gameObject.transform;

        public T GetComponent<T>() where T : Component
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Clone()
        {
            // This is a shallow copy: a field that points at a part of the original tree still
            // points at the original. Unity's Instantiate points such references at the matching
            // parts of the copy.
            return (Component)MemberwiseClone();
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool _started, _destroyed;

        public void StartCoroutine(IEnumerator routine)
        {
            HostLoop.StartCoroutine(this, routine);
        }

        // Runs the script's own Awake, Start, Update or OnDestroy, where it has one.
        internal void Call(string method)
        {
            MethodInfo info = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (info != null) ((Action)info.CreateDelegate(typeof(Action), this))();
        }
    }

    public class WaitForSeconds
    {
        internal readonly float _seconds;

        public WaitForSeconds(float seconds)
        {
            _seconds = seconds;
        }
    }

    public enum Space { World, Self }

    public class Transform : Component
    {
        Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        // Keeps the world pose, as Unity does.
        public void SetParent(Transform newParent)
        {
            Vector3 worldPosition = position;
            Quaternion worldRotation = rotation;
            Attach(newParent);
            position = worldPosition;
            rotation = worldRotation;
        }

        internal void Attach(Transform newParent)
        {
            _parent?._children.Remove(this);
            _parent = newParent;
            newParent?._children.Add(this);
        }

        public Vector3 position
        {
            get => _parent == null ? localPosition : _parent.position + _parent.rotation * localPosition;
            set => localPosition = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * (value - _parent.position);
        }

        public Quaternion rotation
        {
            get => _parent == null ? localRotation : _parent.rotation * localRotation;
            set => localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 forward => rotation * Vector3.forward;
        public Vector3 right => rotation * new Vector3(1, 0, 0);

        // A child's name, or a path of names such as "Row3/Floor4".
        public Transform Find(string path)
        {
            Transform found = this;
            foreach (string part in path.Split('/'))
            {
                found = found._children.Find(child => child.gameObject.name == part);
                if (found == null) return null;
            }
            return found;
        }

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 d = worldPosition - position;
            double pitch = -Math.Atan2(d.y, Math.Sqrt(d.x * d.x + d.z * d.z)), yaw = Math.Atan2(d.x, d.z);
            rotation = Quaternion.Euler((float)(pitch * Mathf.Rad2Deg), (float)(yaw * Mathf.Rad2Deg), 0);
        }

        public void Rotate(float x, float y, float z, Space relativeTo)
        {
            if (relativeTo == Space.Self) localRotation = localRotation * Quaternion.Euler(x, y, z);
            else rotation = Quaternion.Euler(x, y, z) * rotation;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            // This is just the local x and y, with no anchors or pivot. Unity measures
            // anchoredPosition from the anchor reference point.
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }
    }
}
