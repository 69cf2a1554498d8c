// Stand-in for the Unity engine (the host, not rebuilt): objects, the hierarchy and the component
// lifecycle, as Unity documents them, and no more than the project's scripts call.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Equality is plain reference equality, so a destroyed object does not compare equal to null,
    /// unlike in Unity.
    /// </summary>
    public class Object
    {
        public virtual string name { get; set; }

        public override string ToString()
        {
            return string.Format("{0} ({1})", name, GetType().FullName);
        }

        /// <summary>
        /// Copies the whole GameObject tree; fields that point inside the tree point at the copies,
        /// and each copied UnityEvent keeps its own listeners.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var component = original as Component;
            var gameObject = component != null ? component.gameObject : (GameObject)(Object)original;
            var copies = new Dictionary<object, object>();
            var clone = gameObject.CloneTree(copies);
            clone.name = gameObject.name + "(Clone)";
            foreach (var copy in copies.Values.OfType<Component>())
                copy.Relink(copies);
            clone.UpdateActiveState();
            return (T)copies[original];
        }

        /// <summary>
        /// Destroys at once and acts only on a GameObject, unlike Unity, which defers destruction
        /// to the end of the frame and also removes a component passed to it.
        /// </summary>
        public static void Destroy(Object obj)
        {
            var gameObject = obj as GameObject;
            if (gameObject != null)
                gameObject.DestroyTree();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return GameObject.All.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
        }

        internal Object ShallowCopy()
        {
            return (Object)MemberwiseClone();
        }
    }

    public sealed class GameObject : Object
    {
        internal static readonly List<GameObject> All = new List<GameObject>();
        private readonly List<Component> _components = new List<Component>();
        private bool _activeSelf = true;
        private bool _destroyed;

        public GameObject(string name)
        {
            this.name = name;
            transform = new Transform { gameObject = this };
            _components.Add(transform);
            All.Add(this);
        }

        public Transform transform { get; private set; }

        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get { return _activeSelf && !_destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public T AddComponent<T>() where T : Component
        {
            var component = (T)Activator.CreateInstance(typeof(T), true);
            component.gameObject = this;
            component.CreateSerializedEvents();
            _components.Add(component);
            component.SetLive(activeInHierarchy);
            return component;
        }

        public T GetComponent<T>()
        {
            return _components.OfType<T>().FirstOrDefault();
        }

        public T GetComponentInParent<T>()
        {
            for (var t = transform; t != null; t = t.parent)
            {
                var component = t.gameObject.GetComponent<T>();
                if (component != null)
                    return component;
            }
            return default(T);
        }

        public void SetActive(bool value)
        {
            if (value == _activeSelf)
                return;
            _activeSelf = value;
            UpdateActiveState();
        }

        /// <summary>
        /// Calls the method on every MonoBehaviour of this object; one without parameters is
        /// called without the value.
        /// </summary>
        public void SendMessage(string methodName, object value)
        {
            var received = false;
            foreach (var behaviour in _components.OfType<MonoBehaviour>().ToArray())
                received |= behaviour.Call(methodName, value);
            if (!received)
                Debug.LogErrorFormat("SendMessage {0} has no receiver!", methodName);
        }

        internal IEnumerable<MonoBehaviour> Behaviours
        {
            get { return _components.OfType<MonoBehaviour>(); }
        }

        /// <summary>
        /// Brings every component of this tree in step with activeInHierarchy: Awake on the first
        /// activation, then OnEnable; OnDisable on leaving the active hierarchy.
        /// </summary>
        internal void UpdateActiveState()
        {
            foreach (var component in _components.ToArray())
                component.SetLive(activeInHierarchy);
            foreach (var child in transform.Children.ToArray())
                child.gameObject.UpdateActiveState();
        }

        internal GameObject CloneTree(Dictionary<object, object> copies)
        {
            var copy = new GameObject(name) { _activeSelf = _activeSelf };
            copy.transform.position = transform.position;
            copies[this] = copy;
            copies[transform] = copy.transform;
            foreach (var component in _components.Where(c => !(c is Transform)))
            {
                var componentCopy = component.CopyFor(copy);
                copy._components.Add(componentCopy);
                copies[component] = componentCopy;
            }
            foreach (var child in transform.Children)
                child.gameObject.CloneTree(copies).transform.Attach(copy.transform);
            return copy;
        }

        internal void DestroyTree()
        {
            if (_destroyed)
                return;
            _destroyed = true;
            UpdateActiveState();
            foreach (var child in transform.Children.ToArray())
                child.gameObject.DestroyTree();
            foreach (var behaviour in Behaviours.ToArray())
                behaviour.Destroyed();
            transform.Attach(null);
            All.Remove(this);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInParent<T>()
        {
            return gameObject.GetComponentInParent<T>();
        }

        public void SendMessage(string methodName, object value)
        {
            gameObject.SendMessage(methodName, value);
        }

        /// <summary>
        /// The serializer gives every serialized UnityEvent field an instance, wired or not.
        /// </summary>
        internal void CreateSerializedEvents()
        {
            for (var type = GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (typeof(Events.UnityEventBase).IsAssignableFrom(field.FieldType) && field.GetValue(this) == null
                        && (field.IsPublic || field.IsDefined(typeof(SerializeField))))
                        field.SetValue(this, Activator.CreateInstance(field.FieldType));
                }
            }
        }

        internal virtual void SetLive(bool live)
        {
        }

        internal virtual Component CopyFor(GameObject owner)
        {
            // Copies every field, serialized or not, and shares lists and other plain objects with
            // the original, unlike Unity, which copies only serialized fields, as separate values,
            // and leaves the rest at their initial values.
            var copy = (Component)ShallowCopy();
            copy.gameObject = owner;
            return copy;
        }

        /// <summary>
        /// Points the copy's fields at the copied parts of the tree, as Unity's serializer does.
        /// </summary>
        internal void Relink(Dictionary<object, object> copies)
        {
            for (var type = GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    var value = field.GetValue(this);
                    object copy;
                    if (value != null && copies.TryGetValue(value, out copy))
                        field.SetValue(this, copy);
                    else if (value is Object[])
                    {
                        var array = (Array)((Array)value).Clone();
                        for (int i = 0; i < array.Length; i++)
                            if (array.GetValue(i) != null && copies.TryGetValue(array.GetValue(i), out copy))
                                array.SetValue(copy, i);
                        field.SetValue(this, array);
                    }
                    else if (value is Events.UnityEventBase)
                        field.SetValue(this, ((Events.UnityEventBase)value).Copy());
                }
            }
        }
    }

    public class Transform : Component
    {
        internal readonly List<Transform> Children = new List<Transform>();

        public Transform parent { get; private set; }

        /// <summary>
        /// A plain stored value that ignores the parents, unlike Unity, where moving a parent also
        /// moves its children's position.
        /// </summary>
        public Vector3 position { get; set; }

        public int childCount { get { return Children.Count; } }

        public Transform GetChild(int index)
        {
            return Children[index];
        }

        /// <summary>
        /// worldPositionStays is ignored and position is left as it was, unlike Unity, where false
        /// keeps the local position, so the world position follows the new parent.
        /// </summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            Attach(parent);
            gameObject.UpdateActiveState();
        }

        internal void Attach(Transform newParent)
        {
            if (parent != null)
                parent.Children.Remove(this);
            parent = newParent;
            if (parent != null)
                parent.Children.Add(this);
        }
    }

    public class ScriptableObject : Object
    {
        /// <summary>
        /// Only runs the constructor, unlike Unity, which also calls the ScriptableObject's Awake
        /// and OnEnable.
        /// </summary>
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }
}
