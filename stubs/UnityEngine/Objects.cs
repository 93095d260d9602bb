// Stand-in for the engine's object model: Object (a destroyed object equals null), GameObject,
// Component, Transform, RectTransform, MonoBehaviour, ScriptableObject and the script attributes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;

        public virtual string name { get; set; }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null) || a.destroyed;
            bool bNull = ReferenceEquals(b, null) || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        /// <summary>
        /// Builds a new object tree from a prefab asset; all its objects get Awake after all fields
        /// are set.
        /// </summary>
        public static Object Instantiate(Object original)
        {
            return Prefab.Build(((GameObject)original).prefab);
        }

        /// <summary>
        /// Unity destroys at the end of the frame; this stub destroys at once, children and
        /// components included.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj != null)
            {
                obj.DestroyNow();
            }
        }

        /// <summary>
        /// Does nothing in this stub, unlike Unity, where it keeps the object across scene loads.
        /// </summary>
        public static void DontDestroyOnLoad(Object target)
        {
        }

        internal virtual void DestroyNow()
        {
            destroyed = true;
        }
    }

    public class GameObject : Object
    {
        internal JToken prefab;
        internal List<Component> components = new List<Component>();

        public Transform transform { get; private set; }
        public bool activeSelf { get; private set; }

        public GameObject(string name) : this(name, true)
        {
        }

        internal GameObject(string name, bool active, JToken prefab = null)
        {
            this.name = name;
            this.prefab = prefab;
            activeSelf = active;
            // Every object here gets a RectTransform, unlike Unity, where only UI objects have one
            // and the rest get a plain Transform.
            transform = new RectTransform { gameObject = this };
            components.Add(transform);
            if (prefab == null)
            {
                PlayerLoop.roots.Add(transform);
            }
        }

        public bool activeInHierarchy
        {
            get { return activeSelf && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            // Only sets the flag, unlike Unity, which also calls OnEnable or OnDisable on the
            // object's behaviours.
            activeSelf = value;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type type)
        {
            var component = AddComponentWithoutAwake(type);
            PlayerLoop.Awaken(component);
            return component;
        }

        internal Component AddComponentWithoutAwake(Type type)
        {
            var component = (Component)Activator.CreateInstance(type, true);
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(type.IsInstanceOfType);
        }

        /// <summary>
        /// Inactive objects and everything below them are skipped.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            if (!activeSelf)
            {
                return new T[0];
            }
            return components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>())).ToArray();
        }

        internal override void DestroyNow()
        {
            foreach (var child in transform.children.ToArray())
            {
                child.gameObject.DestroyNow();
            }
            foreach (var component in components.ToArray())
            {
                component.DestroyNow();
            }
            base.DestroyNow();
            transform.Siblings.Remove(transform);
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform
        {
            get { return gameObject.transform; }
        }

        public override string name
        {
            get { return gameObject.name; }
            set { gameObject.name = value; }
        }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T[] GetComponentsInChildren<T>()
        {
            return gameObject.GetComponentsInChildren<T>();
        }

        internal override void DestroyNow()
        {
            base.DestroyNow();
            gameObject.components.Remove(this);
        }
    }

    public class Transform : Component
    {
        internal List<Transform> children = new List<Transform>();

        public Vector3 localScale = new Vector3(1, 1, 1);

        public Transform parent { get; private set; }

        public int childCount
        {
            get { return children.Count; }
        }

        internal List<Transform> Siblings
        {
            get { return parent == null ? PlayerLoop.roots : parent.children; }
        }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        internal void SetParent(Transform newParent)
        {
            Siblings.Remove(this);
            parent = newParent;
            Siblings.Add(this);
        }

        public void SetAsLastSibling()
        {
            Siblings.Remove(this);
            Siblings.Add(this);
        }

        public void SetAsFirstSibling()
        {
            Siblings.Remove(this);
            Siblings.Insert(0, this);
        }

        /// <summary>
        /// Finds a descendant by a path of names separated by '/'; the empty path is this transform.
        /// </summary>
        public Transform Find(string path)
        {
            Transform found = this;
            foreach (var part in path.Split('/', StringSplitOptions.RemoveEmptyEntries))
            {
                found = found?.children.FirstOrDefault(child => child.name == part);
            }
            return found;
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class Coroutine
    {
        internal bool isDone;
    }

    public class MonoBehaviour : Component
    {
        internal bool awoken;
        internal bool started;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            return PlayerLoop.StartCoroutine(this, routine);
        }

        internal override void DestroyNow()
        {
            if (awoken && !destroyed)
            {
                PlayerLoop.Call(this, "OnDestroy");
            }
            base.DestroyNow();
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            return new T();
        }
    }

    public class SerializeField : Attribute
    {
    }

    public class RequireComponent : Attribute
    {
        /// <summary>
        /// The type is ignored, so AddComponent never adds the required component, unlike Unity.
        /// </summary>
        public RequireComponent(Type type)
        {
        }
    }

    public class AddComponentMenu : Attribute
    {
        public AddComponentMenu(string menuName, int order)
        {
        }
    }
}
