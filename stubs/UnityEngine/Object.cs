// Stand-in for Unity's engine: Object (names, ids, destroyed-equals-null, Instantiate, Destroy, FindObjectsOfType).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId;
        [NonSerialized] internal string m_Name = "";
        [NonSerialized] internal int m_Id = ++s_NextId;
        [NonSerialized] internal bool m_Destroyed;

        public string name
        {
            get { return this is Component c ? c.m_GameObject?.m_Name : m_Name; }
            set { if (this is Component c) c.gameObject.m_Name = value; else m_Name = value; }
        }

        public int GetInstanceID() { return m_Id; }

        public override string ToString() { return name + " (" + GetType().Name + ")"; }
        /// <summary>
        /// Equals compares references only, so a destroyed object does not Equals null here, while
        /// in Unity it does.
        /// </summary>
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return m_Id; }

        static bool IsNull(Object o) { return o is null || o.m_Destroyed; }

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            return an || bn ? an && bn : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }

        public static implicit operator bool(Object o) { return !IsNull(o); }

        public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null); }

        public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent); }

        public static void Destroy(Object obj) { Destroy(obj, 0f); }

        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.s_Destroys.Add(new KeyValuePair<Object, float>(obj, Time.time + Math.Max(0f, t)));
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in GameObject.all)
            {
                if (!go.activeInHierarchy) continue;
                if (go is T g) found.Add(g);
                foreach (Component c in go.m_Components) if (c is T t) found.Add(t);
            }
            return found.ToArray();
        }

        internal Object CloneShallow()
        {
            var c = (Object)MemberwiseClone();
            c.m_Id = ++s_NextId;
            return c;
        }
    }

    // Instantiate: clones a GameObject tree the way Unity's serializer copies it.
    static class Cloner
    {
        static readonly object Skip = new object();

        internal static Object Clone(Object original, Transform parent)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject go = original as GameObject ?? (original as Component)?.gameObject;
            // Objects that are neither a GameObject nor a Component are copied field by field
            // here, non-serialized fields too, and keep their name; Unity copies serialized fields
            // and appends (Clone).
            if (go is null) return original.CloneShallow();

            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            GameObject clone;
            Engine.s_DeferDepth++;
            try
            {
                clone = CloneTree(go, map);
                clone.m_Name = go.m_Name + "(Clone)";
                foreach (var pair in map)
                    if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map, 0);
                if (parent is null)
                {
                    clone.transform.position = go.transform.position;
                    clone.transform.rotation = go.transform.rotation;
                }
                else clone.transform.parent = parent;
            }
            finally { Engine.s_DeferDepth--; }
            if (Engine.s_DeferDepth == 0) clone.RefreshTree();
            return map[original];
        }

        static GameObject CloneTree(GameObject go, Dictionary<Object, Object> map)
        {
            var c = new GameObject(go.m_Name, go.transform is RectTransform ? new[] { typeof(RectTransform) } : new Type[0]);
            c.tag = go.tag;
            c.layer = go.layer;
            c.m_ActiveSelf = go.m_ActiveSelf;
            map[go] = c;
            map[go.transform] = c.transform;
            foreach (Component comp in go.m_Components)
            {
                if (comp is Transform) continue;
                var n = (Component)Activator.CreateInstance(comp.GetType(), true);
                c.Attach(n);
                map[comp] = n;
            }
            foreach (Transform child in go.transform.m_Children)
                CloneTree(child.gameObject, map).transform.SetParentRaw(c.transform);
            return c;
        }

        static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth)
        {
            if (src is ISerializationCallbackReceiver before) Guard(before.OnBeforeSerialize);
            for (Type t = src.GetType(); t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (!f.IsPublic && !f.IsDefined(typeof(SerializeField), true)) continue;
                    object v = CopyValue(f.GetValue(src), map, depth);
                    if (v != Skip) f.SetValue(dst, v);
                }
            }
            if (dst is ISerializationCallbackReceiver after) Guard(after.OnAfterDeserialize);
        }

        static void Guard(Action a)
        {
            try { a(); } catch (Exception e) { Debug.LogError(e); }
        }

        static bool Serializable(Type t) { return t.IsDefined(typeof(SerializableAttribute), false); }

        static object CopyValue(object v, Dictionary<Object, Object> map, int depth)
        {
            if (v == null) return null;
            if (v is Object o) return map.TryGetValue(o, out Object c) ? c : o;
            Type t = v.GetType();
            if (t.IsPrimitive || t.IsEnum || v is string) return v;
            if (v is Delegate || depth > 10) return Skip;
            if (v is Array a)
            {
                if (t.GetArrayRank() != 1) return Skip;
                Array n = Array.CreateInstance(t.GetElementType(), a.Length);
                for (int i = 0; i < a.Length; i++)
                {
                    object e = CopyValue(a.GetValue(i), map, depth + 1);
                    n.SetValue(e == Skip ? null : e, i);
                }
                return n;
            }
            if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
            {
                var n = (IList)Activator.CreateInstance(t);
                foreach (object item in (IList)v)
                {
                    object e = CopyValue(item, map, depth + 1);
                    n.Add(e == Skip ? null : e);
                }
                return n;
            }
            // Any struct keeps its whole value here, even one without Serializable, which Unity
            // would not carry across in Instantiate.
            if (!Serializable(t) || t.IsGenericType) return t.IsValueType ? v : Skip;
            object copy = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null
                ? RuntimeHelpers.GetUninitializedObject(t)
                : Activator.CreateInstance(t, true);
            CopyFields(v, copy, map, depth + 1);
            return copy;
        }
    }
}
