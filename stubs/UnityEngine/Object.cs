// Stand-in for UnityEngine's object model: Object (fake null after Destroy), GameObject, Component,
// Transform, Behaviour and MonoBehaviour, with Unity's life cycle, SendMessage and coroutines.
// The frame loop that drives them is in Engine.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class MissingReferenceException : Exception
    {
        public MissingReferenceException(string message) : base(message) { }
    }

    public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    public class Object
    {
        static int count;
        internal readonly int id = ++count;
        internal bool destroyed;
        string objectName = "";

        public virtual string name { get { return objectName; } set { objectName = value; } }

        internal bool IsAlive => !destroyed;

        internal void Check()
        {
            if (destroyed) throw new MissingReferenceException("The object of type '" + GetType().Name + "' has been destroyed but you are still trying to access it.");
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !(o is null) && !o.destroyed;
        public override bool Equals(object o) => o is Object other ? this == other : o is null && destroyed;
        public override int GetHashCode() => base.GetHashCode();
        public override string ToString() => name + " (" + GetType().Name + ")";

        public static void Destroy(Object obj, float t = 0)
        {
            if (obj is null) return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // A child object marks its whole root hierarchy as kept in this stub, whereas Unity
            // keeps only root objects and just logs a warning for a child.
            if (go != null) go.transform.root.gameObject.keep = true;
        }

        public static T Instantiate<T>(T original) where T : Object => Engine.Clone(original, null, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Engine.Clone(original, position, rotation);

        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Engine.ActiveObjects()
                .SelectMany(g => typeof(GameObject) == typeof(T) ? new Object[] { g } : g.components.Cast<Object>())
                .OfType<T>().Where(o => o && (!(o is Behaviour b) || b.enabled)).ToArray();
        }

        public static void print(object message) => Debug.Log(message);
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelf_ = true;
        internal bool asset;
        internal bool keep;
        Transform transform_;

        public string tag = "Untagged";

        public GameObject() : this("New Game Object") { }
        public GameObject(string name, params Type[] components)
        {
            this.name = name;
            bool rect = components.Contains(typeof(RectTransform));
            transform_ = rect ? new RectTransform() : new Transform();
            transform_.owner = this;
            this.components.Add(transform_);
            Engine.Created(this);
            foreach (Type t in components) if (t != typeof(RectTransform)) AddComponent(t);
        }

        public Transform transform { get { Check(); return transform_; } }
        public GameObject gameObject => this;
        public bool activeSelf => activeSelf_;
        public bool activeInHierarchy => activeSelf_ && (transform_.parent is null || transform_.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            Check();
            if (value == activeSelf_) return;
            bool was = activeInHierarchy;
            activeSelf_ = value;
            if (activeInHierarchy != was) Engine.ActiveChanged(this, !was);
        }

        public Component AddComponent(Type type)
        {
            Check();
            Component c = (Component)Activator.CreateInstance(type, true);
            c.owner = this;
            components.Add(c);
            Serialization.Fill(c);
            Engine.ComponentAdded(c);
            return c;
        }
        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        public Component GetComponent(Type type) { Check(); return components.FirstOrDefault(c => type.IsInstanceOfType(c) && c); }
        public T GetComponent<T>() { Check(); return components.OfType<T>().FirstOrDefault(c => (c as Component)); }
        public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            Check();
            List<T> found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }
        static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy) return;
            found.AddRange(go.components.OfType<T>().Where(c => (c as Component)));
            foreach (Transform child in go.transform_.children) Collect(child.gameObject, includeInactive, found);
        }

        public void SendMessage(string methodName) => SendMessage(methodName, null, SendMessageOptions.RequireReceiver);
        public void SendMessage(string methodName, SendMessageOptions options) => SendMessage(methodName, null, options);
        public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver)
        {
            Check();
            bool received = false;
            foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
            {
                if (!b) continue;
                MethodInfo m = Engine.FindMethod(b.GetType(), methodName, value);
                if (m == null) continue;
                received = true;
                Engine.Call(b, m, m.GetParameters().Length == 0 ? null : new[] { value });
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
        }

        public static GameObject Find(string name)
        {
            string[] path = name.Trim('/').Split('/');
            foreach (GameObject root in Engine.Roots())
            {
                if (!root.activeSelf || root.name != path[0]) continue;
                Transform t = root.transform;
                for (int i = 1; i < path.Length && t != null; i++)
                    t = t.children.FirstOrDefault(c => c.gameObject.name == path[i] && c.gameObject.activeSelf);
                if (t != null) return t.gameObject;
            }
            if (path.Length == 1)
                return Engine.ActiveObjects().FirstOrDefault(g => g.name == name);
            return null;
        }

        /// <summary>
        /// A tag that no active object carries gives null in this stub, unlike Unity, which throws
        /// for a tag that is not defined in the project.
        /// </summary>
        public static GameObject FindGameObjectWithTag(string tag) => Engine.ActiveObjects().FirstOrDefault(g => g.tag == tag);
    }

    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject { get { Check(); return owner; } }
        public Transform transform => gameObject.transform;
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public Component GetComponent(Type type) => gameObject.GetComponent(type);
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);
        public void SendMessage(string methodName) => gameObject.SendMessage(methodName);
        public void SendMessage(string methodName, object value, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObject.SendMessage(methodName, value, options);
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> children = new List<Transform>();
        internal Transform parent_;
        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parent_; } set { SetParent(value); } }
        public Transform root => parent_ is null ? this : parent_.root;
        public int childCount => children.Count;
        public Transform GetChild(int index) => children[index];
        public int GetSiblingIndex() => parent_ is null ? 0 : parent_.children.IndexOf(this);
        public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();

        /// <summary>
        /// Multiplies the scales axis by axis and ignores rotation, whereas Unity's lossyScale
        /// mixes the axes under a rotated parent that is scaled unevenly.
        /// </summary>
        public Vector3 lossyScale => parent_ is null ? localScale : Vector3.Scale(parent_.lossyScale, localScale);

        public Vector3 position
        {
            // The parent's rotation is never applied to the local offset in this stub, unlike
            // Unity. For example, a child at local (1,0,0) under a parent at the origin turned 90°
            // about y stays at world (1,0,0), where Unity puts it at (0,0,-1). The setter below
            // also ignores rotation.
            get { return parent_ is null ? localPosition : parent_.position + Vector3.Scale(parent_.lossyScale, localPosition); }
            set { localPosition = parent_ is null ? value : Divide(value - parent_.position, parent_.lossyScale); }
        }

        public Quaternion rotation
        {
            get { return parent_ is null ? localRotation : parent_.rotation * localRotation; }
            set { localRotation = parent_ is null ? value : Inverse(parent_.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

        public void Rotate(Vector3 euler) => localRotation = localRotation * Quaternion.Euler(euler);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));

        static Quaternion Inverse(Quaternion q) => new Quaternion(-q.x, -q.y, -q.z, q.w);
        static Vector3 Divide(Vector3 a, Vector3 b) => new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        // Keeps the world position, rotation and scale, as Unity does
        public void SetParent(Transform newParent, bool worldPositionStays = true)
        {
            Check();
            if (ReferenceEquals(newParent, parent_)) return;
            bool was = gameObject.activeInHierarchy;
            Vector3 pos = position, scale = lossyScale;
            Quaternion rot = rotation;
            if (parent_ is null) Engine.RemoveRoot(gameObject); else parent_.children.Remove(this);
            parent_ = newParent;
            if (newParent is null) Engine.AddRoot(gameObject);
            else
            {
                newParent.children.Add(this);
                gameObject.asset = newParent.gameObject.asset;
            }
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
                localScale = newParent is null ? scale : Divide(scale, newParent.lossyScale);
            }
            if (gameObject.activeInHierarchy != was) Engine.ActiveChanged(gameObject, !was);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 sizeDelta;
    }

    public class Behaviour : Component
    {
        bool enabled_ = true;
        public bool enabled
        {
            get { return enabled_; }
            set
            {
                if (enabled_ == value) return;
                enabled_ = value;
                if (this is MonoBehaviour mb && mb.awoken && owner.activeInHierarchy)
                    Engine.Message(mb, value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, started;

        public Coroutine StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine, null);
        public Coroutine StartCoroutine(string methodName)
        {
            MethodInfo m = Engine.FindMethod(GetType(), methodName, null);
            // When no method has that name, m is null and Invoke throws NullReferenceException in
            // this stub, where Unity logs an error and starts no coroutine.
            return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, null), methodName);
        }
        public void StopCoroutine(string methodName) => Engine.StopCoroutines(c => c.owner == this && c.methodName == methodName);
        public void StopAllCoroutines() => Engine.StopCoroutines(c => c.owner == this);
    }

    public class Coroutine
    {
        internal MonoBehaviour owner;
        internal string methodName;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object waitingFor;
        internal int yieldFrame;
        internal float resumeAt;
        internal bool done;
    }

    public class YieldInstruction { }
    public class WaitForEndOfFrame : YieldInstruction { }
    public class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal Func<bool> done = () => true;
        public bool isDone => done();
    }

    // What Unity's serializer keeps: a copy for Instantiate, and empty values (strings, arrays, lists,
    // [Serializable] classes) where a field would be null
    internal static class Serialization
    {
        static bool IsSerialized(FieldInfo f) =>
            !f.IsStatic && !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField)))
            && Kind(f.FieldType) != null;

        // "object", "value", "list", "class", or null where Unity does not serialize the type
        static string Kind(Type t)
        {
            if (typeof(Object).IsAssignableFrom(t)) return "object";
            if (t.IsArray && t.GetArrayRank() != 1) return null;
            // Every value type counts as serialized in this stub, including structs without
            // [Serializable], which Unity skips. So Instantiate copies such fields here, while
            // Unity leaves them at their default on the clone.
            if (t.IsValueType || t == typeof(string)) return "value";
            Type element = ElementType(t);
            if (element != null) return ElementType(element) == null && Kind(element) != null ? "list" : null;
            if (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType) return "class";
            return null;
        }

        static Type ElementType(Type t)
        {
            if (t.IsArray) return t.GetElementType();
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return t.GetGenericArguments()[0];
            return null;
        }

        internal static IEnumerable<FieldInfo> Fields(Type t)
        {
            for (; t != null && t != typeof(MonoBehaviour) && t != typeof(object); t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) yield return f;
        }

        internal static void Fill(object target, int depth = 0)
        {
            if (depth > 7) return;
            foreach (FieldInfo f in Fields(target.GetType()))
            {
                string kind = Kind(f.FieldType);
                object v = f.GetValue(target);
                if (v == null && f.FieldType == typeof(string))
                    f.SetValue(target, "");
                else if (v == null && kind == "list")
                    f.SetValue(target, f.FieldType.IsArray ? Array.CreateInstance(f.FieldType.GetElementType(), 0) : Activator.CreateInstance(f.FieldType));
                else if (kind == "class")
                {
                    if (v == null) f.SetValue(target, v = Activator.CreateInstance(f.FieldType, true));
                    Fill(v, depth + 1);
                }
                else if (kind == "list" && Kind(ElementType(f.FieldType)) == "class")
                    foreach (object item in (IEnumerable)v) if (item != null) Fill(item, depth + 1);
            }
        }

        internal static void Copy(object from, object to, Dictionary<Object, Object> map)
        {
            foreach (FieldInfo f in Fields(from.GetType()))
                f.SetValue(to, CopyValue(f.GetValue(from), f.FieldType, map));
        }

        static object CopyValue(object v, Type t, Dictionary<Object, Object> map)
        {
            if (v == null) return null;
            switch (Kind(t))
            {
                case "object": return map.TryGetValue((Object)v, out Object copy) ? copy : v;
                case "list":
                    Type element = ElementType(t);
                    IList source = (IList)v;
                    IList list = t.IsArray ? Array.CreateInstance(element, source.Count) : (IList)Activator.CreateInstance(t);
                    for (int i = 0; i < source.Count; i++)
                    {
                        object item = CopyValue(source[i], element, map);
                        if (t.IsArray) list[i] = item; else list.Add(item);
                    }
                    return list;
                case "class":
                    object c = Activator.CreateInstance(t, true);
                    Copy(v, c, map);
                    return c;
                default: return v;
            }
        }
    }
}
