// Stand-in for the Unity engine's object model (not the engine itself): objects, game objects,
// components, behaviours and transforms, with the activation rules and Instantiate copying that
// the scripts rely on.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] string m_Name = "";
        [NonSerialized] internal bool destroyed;

        public virtual string name { get { return m_Name; } set { m_Name = value; } }

        public static bool operator ==(Object a, Object b)
        {
            bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return ReferenceEquals(this, o); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static Object Instantiate(Object original) { return Cloner.Clone(original); }
        public static void Destroy(Object obj) { Engine.DestroyLater(obj); }
        public static void DestroyObject(Object obj) { Engine.DestroyLater(obj); }
        public static void DestroyImmediate(Object obj) { Engine.DestroyNow(obj); }
    }

    public class ScriptableObject : Object { }

    public class Sprite : Object { }

    public class RuntimeAnimatorController : Object { }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal List<Component> components = new List<Component>();
        [NonSerialized] bool activeSelfField = true;
        [NonSerialized] Transform transformField;

        public GameObject(string name) : this(name, false) { }

        /// <summary>Only RectTransform is taken from the list, in place of the Transform.</summary>
        public GameObject(string name, params Type[] components) : this(name, Array.IndexOf(components, typeof(RectTransform)) >= 0) { }

        /// <summary>
        /// The other listed types are never added, while Unity adds every component named in the
        /// list.
        /// </summary>
        GameObject(string name, bool rect)
        {
            this.name = name;
            transformField = rect ? new RectTransform() : new Transform();
            transformField.gameObject = this;
            components.Add(transformField);
            Engine.objects.Add(this);
        }

        public Transform transform { get { return transformField; } }
        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return activeSelfField; } }

        public bool activeInHierarchy
        {
            get
            {
                for (var t = transformField; t != null; t = t.parent)
                    if (!t.gameObject.activeSelfField) return false;
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value) return;
            bool was = activeInHierarchy;
            activeSelfField = value;
            Engine.ActivationChanged(this, was);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var c = new T();
            Attach(c);
            if (!Engine.Loading && activeInHierarchy)
                Engine.ActivateTree(transform);
            return c;
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            if (c is MonoBehaviour) Engine.behaviours.Add((MonoBehaviour)c);
        }

        public T GetComponent<T>() where T : class
        {
            foreach (var c in components)
                if (c is T) return c as T;
            return null;
        }

        public T[] GetComponentsInChildren<T>() where T : class
        {
            var list = new List<T>();
            Collect(transformField, list);
            return list.ToArray();
        }

        static void Collect<T>(Transform t, List<T> list) where T : class
        {
            if (!t.gameObject.activeSelfField) return;
            foreach (var c in t.gameObject.components)
                if (c is T) list.Add(c as T);
            foreach (var ch in t.children) Collect(ch, list);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject go;
        public GameObject gameObject { get { return go; } internal set { go = value; } }
        public Transform transform { get { return go.transform; } }
        public override string name { get { return go.name; } set { go.name = value; } }
        public T GetComponent<T>() where T : class { return go.GetComponent<T>(); }
        public T[] GetComponentsInChildren<T>() where T : class { return go.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        [SerializeField] bool m_Enabled = true;
        /// <summary>
        /// Setting this calls neither OnEnable nor OnDisable, which Unity calls when a behaviour's
        /// enabled flag changes on an active object.
        /// </summary>
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
    }

    public class Coroutine { }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool awoken, onEnabled, started;

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

        public Coroutine StartCoroutine(string methodName)
        {
            var m = Engine.FindMethod(GetType(), methodName);
            // A name with no matching method throws here; Unity logs that the coroutine couldn't
            // be started.
            return Engine.StartCoroutine(this, (IEnumerator)m.Invoke(this, null));
        }

        public void StopAllCoroutines() { Engine.StopCoroutines(this); }

        public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }
    }

    public class Transform : Component
    {
        [NonSerialized] internal Transform parentField;
        [NonSerialized] internal List<Transform> children = new List<Transform>();
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;

        public Transform parent { get { return parentField; } }
        public int childCount { get { return children.Count; } }
        public Transform GetChild(int i) { return children[i]; }

        /// <summary>
        /// Matches only the direct children's names; Unity's Find also takes a slash-separated path
        /// down the hierarchy.
        /// </summary>
        public Transform FindChild(string n)
        {
            foreach (var c in children)
                if (c.gameObject.name == n) return c;
            return null;
        }

        public int GetSiblingIndex() { return parentField == null ? 0 : parentField.children.IndexOf(this); }

        public void SetSiblingIndex(int i)
        {
            if (parentField == null) return;
            parentField.children.Remove(this);
            parentField.children.Insert(Math.Min(i, parentField.children.Count), this);
        }

        /// <summary>Keeps the world pose.</summary>
        public void SetParent(Transform p)
        {
            var pos = position; var rot = rotation; var scale = LossyScale;
            bool was = gameObject.activeInHierarchy;
            if (parentField != null) parentField.children.Remove(this);
            parentField = p;
            if (p != null) p.children.Add(this);
            position = pos; rotation = rot;
            var ps = p == null ? Vector3.one : p.LossyScale;
            localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
            Engine.ActivationChanged(gameObject, was);
        }

        Vector3 LossyScale { get { return parentField == null ? localScale : Vector3.Scale(parentField.LossyScale, localScale); } }

        public Vector3 position
        {
            get { return parentField == null ? localPosition : parentField.TransformPoint(localPosition); }
            set { localPosition = parentField == null ? value : parentField.InverseTransformPoint(value); }
        }

        public Quaternion rotation
        {
            get { return parentField == null ? localRotation : parentField.rotation * localRotation; }
            set { localRotation = parentField == null ? value : Quaternion.Inverse(parentField.rotation) * value; }
        }

        public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
        public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
        public Vector3 right { get { return rotation * Vector3.right; } }

        public Vector3 TransformPoint(Vector3 p)
        {
            var q = localPosition + localRotation * Vector3.Scale(localScale, p);
            return parentField == null ? q : parentField.TransformPoint(q);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            var q = parentField == null ? p : parentField.InverseTransformPoint(p);
            q = Quaternion.Inverse(localRotation) * (q - localPosition);
            return new Vector3(q.x / localScale.x, q.y / localScale.y, q.z / localScale.z);
        }

        /// <summary>Along the transform's own axes.</summary>
        public void Translate(Vector3 t) { position += rotation * t; }
        public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
        public void Rotate(float x, float y, float z) { localRotation = localRotation * Quaternion.Euler(x, y, z); }

        public void LookAt(Transform target)
        {
            var d = target.position - position;
            if (d.sqrMagnitude > 1e-10f)
                rotation = Quaternion.LookRotation(d);
        }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition;
    }

    /// <summary>Copies a hierarchy with the serialized field values of its components; references
    /// into the copied hierarchy point at the copies, all others are kept.</summary>
    static class Cloner
    {
        public static Object Clone(Object original)
        {
            var go = original is Component ? ((Component)original).gameObject : (GameObject)original;
            var map = new Dictionary<object, object>();
            var copy = Copy(go.transform, null, map);
            copy.name = go.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component)
                    CopyFields(pair.Key, pair.Value, map);
            if (copy.activeInHierarchy)
                Engine.ActivateTree(copy.transform);
            return (Object)map[original];
        }

        static GameObject Copy(Transform src, Transform parent, Dictionary<object, object> map)
        {
            var go = src is RectTransform ? new GameObject(src.gameObject.name, typeof(RectTransform)) : new GameObject(src.gameObject.name);
            if (!src.gameObject.activeSelf) go.SetActive(false);
            map[src.gameObject] = go;
            map[src] = go.transform;
            if (parent != null) { go.transform.parentField = parent; parent.children.Add(go.transform); }
            foreach (var c in src.gameObject.components)
            {
                if (c is Transform) continue;
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(n);
                map[c] = n;
            }
            foreach (var ch in src.children) Copy(ch, go.transform, map);
            return go;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            for (var t = src.GetType(); t != null && t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
                    if (!f.IsPublic && f.GetCustomAttribute<SerializeField>() == null) continue;
                    f.SetValue(dst, Value(f.GetValue(src), map));
                }
        }

        static object Value(object v, Dictionary<object, object> map)
        {
            if (v == null || v is string || v.GetType().IsValueType) return v;
            object m;
            if (v is Object) return map.TryGetValue(v, out m) ? m : v;
            if (v is Array)
            {
                var a = (Array)v;
                var r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++) r.SetValue(Value(a.GetValue(i), map), i);
                return r;
            }
            if (v is IList)
            {
                var r = (IList)Activator.CreateInstance(v.GetType());
                foreach (var e in (IList)v) r.Add(Value(e, map));
                return r;
            }
            if (v.GetType().IsSerializable)
            {
                var r = Activator.CreateInstance(v.GetType(), true);
                CopyFields(v, r, map);
                return r;
            }
            // Other references are shared with the copy; Unity does not serialize a field of a
            // non-serializable type, so a clone keeps the value its own initializer gave it.
            return v;
        }
    }
}
