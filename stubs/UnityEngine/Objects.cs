// Stand-in for Unity's object model (UnityEngine), written for this project: GameObject and
// Transform hierarchy, components, MonoBehaviour coroutines, Destroy, Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] string objectName;
        [NonSerialized] internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        /// <summary>A destroyed object compares equal to null.</summary>
        public static bool operator ==(Object a, Object b)
        {
            bool aNull = (object)a == null || a.destroyed, bNull = (object)b == null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return o != null; }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }

        /// <summary>Takes effect at the end of the frame.</summary>
        public static void Destroy(Object obj) { Host.destroyQueue.Add(obj); }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? ((Component)target).gameObject;
            Transform root = go.transform;
            while (root.parent != null) { root = root.parent; }
            root.gameObject.kept = true;
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Host.Instantiate(original, parent);
        }
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> components = new List<Component>();
        [NonSerialized] internal bool kept;
        bool active = true;

        public string tag = "Untagged";

        /// <summary>A new object is an active root of the current scene; a RectTransform among the
        /// types makes it a UI object.</summary>
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            Transform t = Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform();
            t.gameObject = this;
            this.components.Add(t);
            Host.roots.Add(this);
            foreach (Type type in components.Where(c => !typeof(Transform).IsAssignableFrom(c))) { AddComponent(type); }
        }

        public Transform transform { get { return (Transform)components[0]; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool value)
        {
            active = value;
            if (value && activeInHierarchy && !Host.building) { Host.AwakeTree(this); }
        }

        public T GetComponent<T>() { return components.Where(c => !c.destroyed).OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return components.Where(c => !c.destroyed).OfType<T>().ToArray(); }
        public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            Component c = (Component)Activator.CreateInstance(type, true);
            c.gameObject = this;
            components.Add(c);
            if (activeInHierarchy && !Host.building) { Host.AwakeTree(this); }
            return c;
        }

        /// <summary>Finds an active object by name, or by a path's last names ("a/b").</summary>
        public static GameObject Find(string name)
        {
            return Host.Walk().FirstOrDefault(go => Host.Named(go, name));
        }
    }

    public class Component : Object
    {
        [NonSerialized] GameObject owner;

        public GameObject gameObject { get { return owner; } internal set { owner = value; } }
        public Transform transform { get { return owner.transform; } }
        public string tag { get { return owner.tag; } }
        public override string name { get { return owner.name; } set { owner.name = value; } }

        public T GetComponent<T>() { return owner.GetComponent<T>(); }
        public T[] GetComponents<T>() { return owner.GetComponents<T>(); }

        /// <summary>Looks at this object first, then up its parents.</summary>
        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t != null; t = t.parent)
            {
                T found = t.gameObject.GetComponent<T>();
                if (found != null) { return found; }
            }
            return default(T);
        }
    }

    public class Behaviour : Component
    {
        public bool enabled = true;
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine, null); }

        public Coroutine StartCoroutine(string methodName)
        {
            IEnumerator routine = (IEnumerator)Host.FindMethod(GetType(), methodName).Invoke(this, null);
            return Host.StartCoroutine(this, routine, methodName);
        }

        /// <summary>Stops the coroutines started by this name.</summary>
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in Host.coroutines.Where(c => c.owner == this && c.name == methodName)) { c.stopped = true; }
        }
    }

    public class Transform : Component, IEnumerable
    {
        [NonSerialized] Transform parentTransform;
        [NonSerialized] internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Vector3 localEulerAngles;

        public Transform parent { get { return parentTransform; } set { SetParent(value); } }
        public int childCount { get { return children.Count; } }

        /// <summary>World position is the parent's position plus the local one.</summary>
        public Vector3 position
        {
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public Quaternion rotation
        {
            get { return new Quaternion { eulerAngles = localEulerAngles }; }
            set { localEulerAngles = value.eulerAngles; }
        }

        public void SetParent(Transform newParent, bool worldPositionStays = false)
        {
            if (parentTransform != null) { parentTransform.children.Remove(this); } else { Host.roots.Remove(gameObject); }
            parentTransform = newParent;
            if (newParent != null) { newParent.children.Add(this); } else { Host.roots.Add(gameObject); }
        }

        /// <summary>A direct child by name, or a path of names ("a/b"); inactive ones included.</summary>
        public Transform Find(string path)
        {
            Transform t = this;
            foreach (string part in path.Split('/'))
            {
                t = t.children.FirstOrDefault(c => c.name == part);
                if (t == null) { return null; }
            }
            return t;
        }

        public Transform GetChild(int index) { return children[index]; }
        public IEnumerator GetEnumerator() { return children.ToList().GetEnumerator(); }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }
    }

    public class YieldInstruction
    {
        /// <summary>Called once a frame with the frame's scaled time; false lets the coroutine go on.</summary>
        internal virtual bool KeepWaiting(float deltaTime) { return false; }
    }

    /// <summary>Waits scaled time.</summary>
    public sealed class WaitForSeconds : YieldInstruction
    {
        float left;

        public WaitForSeconds(float seconds) { left = seconds; }

        internal override bool KeepWaiting(float deltaTime) { left -= deltaTime; return left > 1e-4f; }
    }

    /// <summary>Makes no request: it ends on the next frame with an error.</summary>
    public sealed class WWW : YieldInstruction
    {
        bool done;

        public WWW(string url) { }

        public string error { get { return done ? "no network in this stand-in" : null; } }
        public Texture2D texture { get { return null; } }
        public void LoadImageIntoTexture(Texture2D tex) { }
        public void Dispose() { }

        internal override bool KeepWaiting(float deltaTime) { bool wait = !done; done = true; return wait; }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour owner;
        internal IEnumerator routine;
        internal string name;
        internal bool stopped;
        internal int startFrame = -1;
    }
}
