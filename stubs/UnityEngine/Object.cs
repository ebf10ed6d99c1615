// Stand-in for the Unity engine, written for this project: objects, game objects, components and
// the messages the player sends them. Only what the game's scripts, the example and the player use.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        internal bool destroyed;
        internal bool pendingDestroy;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        // As in Unity, a destroyed object compares equal to null.
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public override bool Equals(object other) { return other is Object o ? this == o : other is null && destroyed; }

        public override int GetHashCode() { return base.GetHashCode(); }

        public override string ToString() { return name; }

        public static Object Instantiate(Object original) { return Instantiate(original, null); }

        public static Object Instantiate(Object original, Transform parent)
        {
            GameObject source = original as GameObject ?? ((Component) original).gameObject;
            GameObject copy = Serialization.cloneHierarchy(source, parent);
            copy.name = source.name + "(Clone)";
            Player.wake(copy);
            return original is Component ? copy.GetComponent(original.GetType()) : copy;
        }

        public static void Destroy(Object obj)
        {
            if (obj is null || obj.destroyed) return;
            Player.destroyLater(obj);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            GameObject gameObject = obj as GameObject ?? ((Component) obj).gameObject;
            gameObject.transform.root.gameObject.kept = true;
        }

        public static T FindObjectOfType<T>() where T : Object { return FindObjectsOfType<T>().FirstOrDefault(); }

        public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

        public static Object[] FindObjectsOfType(Type type)
        {
            return Player.components(true).Where(type.IsInstanceOfType).ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal readonly bool asset;
        internal bool kept;
        bool active = true;

        public GameObject(string name)
        {
            this.name = name;
            asset = Player.buildingPrefab;
            Transform transform = new Transform();
            transform.owner = this;
            components.Add(transform);
            Player.register(this);
        }

        public Transform transform { get { return (Transform) components[0]; } }

        public GameObject gameObject { get { return this; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            if (active == value) return;
            active = value;
            if (value) Player.wake(this);
        }

        public T GetComponent<T>() { return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault(); }

        public Component GetComponent(Type type) { return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c)); }

        public Component GetComponent(string type) { return components.FirstOrDefault(c => !c.destroyed && c.GetType().Name == type); }

        public T AddComponent<T>() where T : Component { return (T) AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component component = (Component) Activator.CreateInstance(type, true);
            component.owner = this;
            if (component is RectTransform rect)
            {
                // A UI object's RectTransform takes the place of its Transform.
                Transform old = transform;
                rect.position = old.position;
                rect.parent = old.parent;
                old.parent = null;
                foreach (Transform child in old.children.ToArray()) child.parent = rect;
                components[0] = rect;
                return rect;
            }
            components.Add(component);
            Serialization.applyDefaults(component, 0);
            Player.wake(this);
            return component;
        }

        public static GameObject Find(string name) { return Player.objects(true).FirstOrDefault(o => o.name == name); }
    }

    public class Component : Object
    {
        internal GameObject owner;
        internal bool awoken, started;

        public GameObject gameObject { get { return owner; } }

        public Transform transform { get { return owner?.transform; } }

        public override string name
        {
            get { return owner is null ? base.name : owner.name; }
            set { if (owner is null) base.name = value; else owner.name = value; }
        }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        // Positions are kept in world space; moving a parent does not carry its children along.
        public Vector3 position { get; set; }
        public Vector3 localScale { get; set; } = new Vector3(1f, 1f, 1f);

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                parentTransform?.children.Remove(this);
                parentTransform = value;
                value?.children.Add(this);
            }
        }

        public Transform root { get { return parentTransform is null ? this : parentTransform.root; } }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta { get; set; }
    }

    public class Behaviour : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine) { return Player.startCoroutine(this, routine); }

        public static void print(object message) { Player.log(message?.ToString()); }
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute { }

    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour owner;
        internal readonly Stack<IEnumerator> routines = new Stack<IEnumerator>();
        internal float resumeAt;
        internal int steppedAt;
        internal bool done;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            routines.Push(routine);
        }
    }
}
