// Stand-in for the Unity engine: UnityEngine.Object (null-on-destroy, Instantiate as a deep copy, Destroy, Find).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool destroyed;
        [NonSerialized] string _name;

        public string name
        {
            get { return this is Component c ? c.gameObject.name : _name; }
            set { if (this is Component c) c.gameObject.name = value; else _name = value; }
        }

        static bool IsNull(Object o) { return (object)o == null || o.destroyed; }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object o) { return o == null ? destroyed : ReferenceEquals(this, o); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }
        public override string ToString() { return IsNull(this) ? "null" : name + " (" + GetType().FullName + ")"; }

        public static void Destroy(Object obj) { Engine.DestroyLater(obj, 0f); }
        public static void Destroy(Object obj, float t) { Engine.DestroyLater(obj, t); }
        public static void DontDestroyOnLoad(Object target) { Engine.DontDestroy(target); }

        public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
        public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (GameObject go in Engine.LiveObjects())
            {
                if (!go.activeInHierarchy) continue;
                if (type.IsInstanceOfType(go)) found.Add(go);
                foreach (Component c in go.components) if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object { return (T)Clone(original, null, false, null); }
        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Clone(original, parent, false, null); }

        // Copy of a whole GameObject tree (or a plain asset). Serialized fields of game scripts and all fields of
        // engine stand-ins are copied; references into the copied tree are remapped to the copies (like Unity).
        static Object Clone(Object original, Transform parent, bool worldStays, Tuple<Vector3, Quaternion> pose)
        {
            if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject go = original as GameObject ?? (original as Component)?.gameObject;
            if (go == null)
            {
                Type type = original.GetType();
                var copy = (Object)(type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
                    ? Activator.CreateInstance(type, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(type));
                map[original] = copy;
                CopyFields(original, copy, map);
                copy.destroyed = false;
                copy.name = original.name + "(Clone)";
                return copy;
            }
            Engine.suspend++;
            GameObject root;
            try
            {
                root = CloneTree(go, map);
                foreach (var pair in map.ToArray()) if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
                root.name = go.name + "(Clone)";
                if (parent != null) root.transform.SetParent(parent, worldStays);
                else if (go.transform._parent != null)
                {
                    root.transform.position = go.transform.position;
                    root.transform.rotation = go.transform.rotation;
                    root.transform.localScale = go.transform.lossyScale;
                }
                if (pose != null) { root.transform.position = pose.Item1; root.transform.rotation = pose.Item2; }
            }
            finally { Engine.suspend--; }
            Engine.Refresh(root);
            return (Object)map[original];
        }

        static GameObject CloneTree(GameObject src, Dictionary<object, object> map)
        {
            var dst = new GameObject(src.name, true);
            map[src] = dst;
            dst.tag = src.tag; dst.layer = src.layer; dst._activeSelf = src.activeSelf;
            foreach (Component c in src.components)
            {
                if (c.destroyed) continue;
                var copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy.gameObject = dst;
                dst.components.Add(copy);
                if (copy is MonoBehaviour mb) Engine.behaviours.Add(mb);
                map[c] = copy;
            }
            foreach (Transform child in src.transform._children)
            {
                GameObject cc = CloneTree(child.gameObject, map);
                cc.transform._parent = dst.transform;
                dst.transform._children.Add(cc.transform);
            }
            return dst;
        }

        static IEnumerable<FieldInfo> AllFields(Type t)
        {
            for (; t != null && t != typeof(object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    yield return f;
        }

        static void CopyFields(object src, object dst, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in AllFields(src.GetType()))
            {
                bool engine = f.DeclaringType.Assembly == typeof(Object).Assembly;
                if (engine ? f.IsNotSerialized : !Ser.IsSerializedField(f)) continue;
                f.SetValue(dst, CopyValue(f.GetValue(src), map));
            }
        }

        static bool IsUnityEvent(Type t)
        {
            for (; t != null; t = t.BaseType) if (t.Namespace == "UnityEngine.Events") return true;
            return false;
        }

        static object CopyValue(object v, Dictionary<object, object> map)
        {
            // A null value stays null here; Unity's serializer turns a null serialized array, List
            // or plain serializable class into an empty or new one.
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out object m) ? m : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is Delegate d)
            {
                Delegate result = null;
                foreach (Delegate one in d.GetInvocationList())
                    result = Delegate.Combine(result, one.Target is Object target && map.TryGetValue(target, out object nt)
                        ? Delegate.CreateDelegate(one.GetType(), nt, one.Method) : one);
                return result;
            }
            if (t.IsValueType)
            {
                if (t.Assembly == typeof(Object).Assembly || !t.IsSerializable || t.Namespace?.StartsWith("System") == true) return v;
                object box = v;
                foreach (FieldInfo f in AllFields(t)) f.SetValue(box, CopyValue(f.GetValue(v), map));
                return box;
            }
            // An object reached twice maps to one copy, so shared references and cycles carry
            // over; Unity serializes plain serializable classes by value unless they are marked
            // [SerializeReference], which gives each field its own copy.
            if (map.TryGetValue(v, out object done)) return done;
            if (v is Array a)
            {
                Array na = Array.CreateInstance(t.GetElementType(), a.Length);
                map[v] = na;
                for (int i = 0; i < a.Length; i++) na.SetValue(CopyValue(a.GetValue(i), map), i);
                return na;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var nl = (IList)Activator.CreateInstance(t);
                map[v] = nl;
                foreach (object e in (IList)v) nl.Add(CopyValue(e, map));
                return nl;
            }
            if (v is IDictionary dict && t.IsGenericType)
            {
                var nd = (IDictionary)Activator.CreateInstance(t);
                map[v] = nd;
                foreach (DictionaryEntry e in dict) nd[CopyValue(e.Key, map)] = CopyValue(e.Value, map);
                return nd;
            }
            // A reference whose type is neither copyable nor a UnityEvent is handed to the clone
            // as is; Unity's serializer skips such a field instead.
            bool copyable = (t.IsSerializable && t.Namespace?.StartsWith("System") != true) || IsUnityEvent(t);
            if (!copyable) return v;
            object n = System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
            map[v] = n;
            // All fields are copied here, private and [NonSerialized] ones too; Unity copies only
            // the fields its serializer keeps.
            foreach (FieldInfo f in AllFields(t)) f.SetValue(n, CopyValue(f.GetValue(v), map));
            return n;
        }
    }
}
