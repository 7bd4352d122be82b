// Stand-in for the game engine's object model: Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform and the attributes the scripts carry. Messages (Awake, OnEnable, Start,
// Update, ...) are found by name through reflection, private ones too, as the engine does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)] public class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public class RequireComponent : Attribute
    {
        public readonly Type Type;
        public RequireComponent(Type type) { Type = type; }
    }

    public class Object
    {
        internal bool Destroyed;
        string _name = "";

        public virtual string name { get { return _name; } set { _name = value; } }

        static bool IsAlive(Object o) { return !ReferenceEquals(o, null) && !o.Destroyed; }
        public static implicit operator bool(Object o) { return IsAlive(o); }

        public static bool operator ==(Object a, Object b)
        {
            if (!IsAlive(a) || !IsAlive(b)) return !IsAlive(a) && !IsAlive(b);
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }
        public override string ToString() { return name; }

        public static T Instantiate<T>(T original) where T : Object { return Instantiate(original, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            var go = original as GameObject ?? ((Component) (Object) original).gameObject;
            var map = Cloner.Clone(go, parent);
            return (T) map[original];
        }

        /// <summary>Destroyed at the end of the frame, as the engine does.</summary>
        public static void Destroy(Object obj)
        {
            if (IsAlive(obj)) Engine.PendingDestroy.Add(obj);
        }

        public static void DontDestroyOnLoad(Object obj)
        {
            var go = obj as GameObject ?? ((Component) obj).gameObject;
            go.transform.root.gameObject.Persistent = true;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.LiveObjects().Where(g => g.activeInHierarchy)
                         .SelectMany(g => g.Components).OfType<T>().FirstOrDefault();
        }
    }

    public sealed class GameObject : Object
    {
        internal readonly List<Component> Components = new List<Component>();
        internal bool Persistent;
        internal bool IsAsset;
        bool _activeSelf = true;

        public string tag = "Untagged";
        public int layer;
        public bool isStatic;
        public Transform transform { get; private set; }
        public GameObject gameObject { get { return this; } }

        public GameObject(string name = "New Game Object")
        {
            this.name = name;
            IsAsset = Engine.BuildingAssets > 0;
            transform = new Transform {gameObject = this};
            Components.Add(transform);
            Engine.Register(this);
        }

        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get { return _activeSelf && !Destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        /// <summary>True when the engine sends messages to this object: a live scene object, not an asset.</summary>
        internal bool Running { get { return activeInHierarchy && !transform.root.gameObject.IsAsset && Engine.Loading == 0; } }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            var before = Subtree().Where(g => g.Running).ToList();
            _activeSelf = value;
            if (value) Engine.Activate(this);
            else foreach (var g in before) g.SendDisable();
        }

        internal IEnumerable<GameObject> Subtree()
        {
            yield return this;
            foreach (var child in transform.Children.ToList())
                foreach (var g in child.gameObject.Subtree())
                    yield return g;
        }

        internal void SendDisable()
        {
            foreach (var body in Components.OfType<Rigidbody2D>()) body.PendingPosition = null;
            foreach (var b in Components.OfType<MonoBehaviour>().ToList())
            {
                Engine.StopCoroutines(b);
                if (b.Awoken && b.enabled) b.Send("OnDisable");
            }
        }

        /// <summary>Calls the method of that name on every script of this object.</summary>
        public void SendMessage(string methodName)
        {
            foreach (var b in Components.OfType<MonoBehaviour>().ToList())
                if (!b.Destroyed) b.Send(methodName);
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            return Engine.LiveObjects().FirstOrDefault(g => g.tag == tag && g.activeInHierarchy);
        }

        public T AddComponent<T>() where T : Component { return (T) AddComponent(typeof(T)); }

        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                if (GetComponent(r.Type) == null) AddComponent(r.Type);
            var c = (Component) Activator.CreateInstance(type, true);
            c.gameObject = this;
            Components.Add(c);
            var b = c as MonoBehaviour;
            if (b != null && Running) b.Wake();
            return c;
        }

        public Component GetComponent(Type type) { return Components.FirstOrDefault(c => type.IsInstanceOfType(c) && !c.Destroyed); }
        public T GetComponent<T>() { return Components.Where(c => !c.Destroyed).OfType<T>().FirstOrDefault(); }
        public T[] GetComponents<T>() { return Components.Where(c => !c.Destroyed).OfType<T>().ToArray(); }

        public T GetComponentInChildren<T>() { return GetComponentsInChildren<T>().FirstOrDefault(); }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return Subtree().Where(g => includeInactive || g.activeInHierarchy)
                            .SelectMany(g => g.GetComponents<T>()).ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
        public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
        public T[] GetComponents<T>() { return gameObject.GetComponents<T>(); }
        public T GetComponentInChildren<T>() { return gameObject.GetComponentInChildren<T>(); }
        public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return gameObject.GetComponentsInChildren<T>(includeInactive); }
    }

    public class Behaviour : Component
    {
        bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                var b = this as MonoBehaviour;
                if (b == null || !b.Awoken || !gameObject.Running) return;
                b.Send(value ? "OnEnable" : "OnDisable");
            }
        }
    }

    public class Coroutine
    {
        internal readonly Stack<IEnumerator> Routine = new Stack<IEnumerator>();
        internal MonoBehaviour Owner;
        internal object Waiting;
        internal float ResumeTime;
        internal bool Done;
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool Awoken;
        internal bool Started;

        internal void Wake()
        {
            if (!Awoken)
            {
                Awoken = true;
                Send("Awake");
            }
            if (enabled && gameObject.Running && !Destroyed) Send("OnEnable");
        }

        static readonly Dictionary<(Type, string), MethodInfo> Messages = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMessage(Type type, string message)
        {
            MethodInfo found;
            if (Messages.TryGetValue((type, message), out found)) return found;
            for (var t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                         .FirstOrDefault(m => m.Name == message && m.GetParameters().Length <= 1);
                if (found != null) break;
            }
            return Messages[(type, message)] = found;
        }

        internal bool Has(string message) { return FindMessage(GetType(), message) != null; }

        internal void Send(string message, object argument = null)
        {
            var method = FindMessage(GetType(), message);
            if (method == null) return;
            try
            {
                method.Invoke(this, method.GetParameters().Length == 0 ? null : new[] {argument});
            }
            catch (TargetInvocationException e)
            {
                Engine.Report(e.InnerException, GetType().Name + "." + message);
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var c = new Coroutine {Owner = this};
            c.Routine.Push(routine);
            Engine.Coroutines.Add(c);
            Engine.Advance(c);
            return c;
        }

        public void StopAllCoroutines() { Engine.StopCoroutines(this); }

        public static void print(object message) { Debug.Log(message); }
    }

    public class Transform : Component, IEnumerable
    {
        internal readonly List<Transform> Children = new List<Transform>();
        Transform _parent;

        public Vector3 localPosition = Vector3.zero;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public void SetParent(Transform value, bool worldPositionStays)
        {
            var wasRunning = gameObject.Running;
            var pos = position;
            var rot = rotation;
            if (_parent != null) _parent.Children.Remove(this);
            _parent = value;
            if (value != null) value.Children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                rotation = rot;
            }
            if (!wasRunning && gameObject.Running) Engine.Activate(gameObject);
            else if (wasRunning && !gameObject.Running) foreach (var g in gameObject.Subtree()) g.SendDisable();
        }

        public Transform root { get { return _parent == null ? this : _parent.root; } }
        public Transform GetChild(int index) { return Children[index]; }
        public IEnumerator GetEnumerator() { return Children.ToList().GetEnumerator(); }

        public void SetSiblingIndex(int index)
        {
            if (_parent == null) return;
            _parent.Children.Remove(this);
            _parent.Children.Insert(Mathf.Clamp(index, 0, _parent.Children.Count), this);
        }

        internal Vector3 lossyScale
        {
            get { return _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? localRotation : _parent.rotation * localRotation; }
            set { localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
        }

        public Vector3 position
        {
            get { return _parent == null ? localPosition : _parent.TransformPoint(localPosition); }
            set { localPosition = _parent == null ? value : _parent.InverseTransformPoint(value); }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }
        public Vector3 TransformDirection(Vector3 d) { return rotation * d; }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var s = lossyScale;
            var local = Quaternion.Inverse(rotation) * (p - position);
            return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
        }
    }

    /// <summary>Copies a hierarchy as the engine's Instantiate does.</summary>
    static class Cloner
    {
        internal static Dictionary<Object, Object> Clone(GameObject original, Transform parent)
        {
            var map = new Dictionary<Object, Object>();
            var copy = CopyTree(original, map);
            copy.name = original.name + "(Clone)";
            foreach (var pair in map.ToList())
            {
                var source = pair.Key as Component;
                if (source == null || source is Transform) continue;
                CopyFields(source, pair.Value, source.GetType(), map);
            }
            if (parent != null) copy.transform.SetParent(parent, false);
            if (copy.Running) Engine.Activate(copy);
            return map;
        }

        static GameObject CopyTree(GameObject original, Dictionary<Object, Object> map)
        {
            var loading = Engine.Loading;
            var copy = new GameObject(original.name)
            {
                tag = original.tag, layer = original.layer, isStatic = original.isStatic
            };
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localRotation = original.transform.localRotation;
            copy.transform.localScale = original.transform.localScale;
            Engine.Loading++;
            if (!original.activeSelf) copy.SetActive(false);
            foreach (var c in original.Components)
            {
                if (c is Transform || c.Destroyed) continue;
                var n = (Component) Activator.CreateInstance(c.GetType(), true);
                n.gameObject = copy;
                copy.Components.Add(n);
                var b = c as Behaviour;
                if (b != null) ((Behaviour) n).enabled = b.enabled;
                map[c] = n;
            }
            foreach (var child in original.transform.Children)
                CopyTree(child.gameObject, map).transform.SetParent(copy.transform, false);
            Engine.Loading = loading;
            return copy;
        }

        internal static bool IsSerialized(FieldInfo f)
        {
            if (f.IsStatic || f.IsInitOnly || f.IsNotSerialized || f.IsLiteral) return false;
            if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) return false;
            return IsSerializable(f.FieldType);
        }

        static bool IsSerializable(Type t)
        {
            if (t.IsArray) return IsSerializable(t.GetElementType());
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return IsSerializable(t.GetGenericArguments()[0]);
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
            if (t.IsValueType) return t.Namespace == "UnityEngine" || t.IsSerializable;
            return t.IsSerializable && !typeof(Delegate).IsAssignableFrom(t) && !t.IsGenericType;
        }

        static void CopyFields(object source, object target, Type type, Dictionary<Object, Object> map)
        {
            for (var t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    if (IsSerialized(f)) f.SetValue(target, CopyValue(f.GetValue(source), f.FieldType, map));
        }

        static object CopyValue(object value, Type type, Dictionary<Object, Object> map)
        {
            if (value == null) return null;
            var obj = value as Object;
            if (obj != null)
            {
                Object mapped;
                return map.TryGetValue(obj, out mapped) ? mapped : obj;
            }
            var array = value as Array;
            if (array != null)
            {
                var copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (var i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), type.GetElementType(), map), i);
                return copy;
            }
            var list = value as IList;
            if (list != null)
            {
                var copy = (IList) Activator.CreateInstance(type);
                var element = type.GetGenericArguments()[0];
                foreach (var item in list) copy.Add(CopyValue(item, element, map));
                return copy;
            }
            var vt = value.GetType();
            if (vt.IsValueType || vt == typeof(string)) return value;
            var instance = Activator.CreateInstance(vt, true);
            CopyFields(value, instance, vt, map);
            return instance;
        }
    }
}
