// Stand-in for Unity's serializer as Instantiate and AddComponent use it (no public API): which
// fields are serialized (public or [SerializeField], not [NonSerialized], readonly or static; of
// serializable types: primitives, enums, strings, UnityEngine objects and structs, [Serializable]
// classes/structs, and arrays/Lists of these), null ones filled with defaults, deep copies with
// references into the copied tree remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine.StandIn
{
    internal static class Serialization
    {
        const int MaxDepth = 10;
        const BindingFlags Declared = BindingFlags.DeclaredOnly | BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
        static readonly Dictionary<Type, FieldInfo[]> cache = new Dictionary<Type, FieldInfo[]>();

        internal static FieldInfo[] Fields(Type type)
        {
            if (cache.TryGetValue(type, out FieldInfo[] fields)) return fields;
            var chain = new List<Type>();
            for (Type t = type; t != null && t != typeof(Object) && t != typeof(object) && t != typeof(ValueType); t = t.BaseType)
                chain.Insert(0, t);
            var list = new List<FieldInfo>();
            foreach (Type t in chain)
                foreach (FieldInfo f in t.GetFields(Declared))
                    if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializable(f.FieldType))
                        list.Add(f);
            return cache[type] = list.ToArray();
        }

        static bool IsSerializable(Type t) => IsList(t, out Type e) ? !IsList(e, out _) && IsPlain(e) : IsPlain(t);

        internal static bool IsList(Type t, out Type element)
        {
            element = t.IsArray && t.GetArrayRank() == 1 ? t.GetElementType()
                : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : null;
            return element != null;
        }

        static bool IsPlain(Type t) => t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)
            || (t.IsValueType && t.Assembly == typeof(Object).Assembly) || IsCustom(t);

        internal static bool IsCustom(Type t) => t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !t.IsInterface
            && !t.IsPrimitive && !t.IsEnum && !typeof(Delegate).IsAssignableFrom(t) && !typeof(IEnumerable).IsAssignableFrom(t)
            && !typeof(Object).IsAssignableFrom(t) && !(t.Namespace ?? "").StartsWith("System");

        internal static object Create(Type t)
        {
            if (t.IsValueType) return Activator.CreateInstance(t);
            ConstructorInfo ctor = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
            return ctor != null ? ctor.Invoke(null) : RuntimeHelpers.GetUninitializedObject(t);
        }

        // What Unity's serializer makes of a null value: "" for strings, empty arrays and lists,
        // a default instance of a [Serializable] class; objects stay null.
        internal static object DefaultFor(Type t, int depth)
        {
            if (t == typeof(string)) return "";
            if (IsList(t, out Type e)) return t.IsArray ? Array.CreateInstance(e, 0) : Activator.CreateInstance(t);
            if (IsCustom(t) && depth < MaxDepth)
            {
                object o = Create(t);
                FillNulls(o, depth + 1);
                return o;
            }
            return null;
        }

        internal static void FillNulls(object o, int depth)
        {
            if (depth > MaxDepth) return;
            foreach (FieldInfo f in Fields(o.GetType()))
            {
                object v = f.GetValue(o);
                if (v == null)
                {
                    object d = DefaultFor(f.FieldType, depth);
                    if (d != null) f.SetValue(o, d);
                }
                else if (IsCustom(f.FieldType))
                {
                    FillNulls(v, depth + 1);
                    if (f.FieldType.IsValueType) f.SetValue(o, v);
                }
            }
        }

        internal static void CopyFields(object src, object dst, Func<Object, Object> remap, int depth)
        {
            foreach (FieldInfo f in Fields(src.GetType()))
                f.SetValue(dst, Copy(f.GetValue(src), f.FieldType, remap, depth));
        }

        static object Copy(object v, Type type, Func<Object, Object> remap, int depth)
        {
            if (v == null) return DefaultFor(type, depth);
            if (v is Object o) return remap(o);
            if (IsList(type, out Type e))
            {
                var src = (IList)v;
                IList dst = type.IsArray ? Array.CreateInstance(e, src.Count) : (IList)Activator.CreateInstance(type);
                for (int i = 0; i < src.Count; i++)
                {
                    object item = Copy(src[i], e, remap, depth + 1);
                    if (type.IsArray) dst[i] = item;
                    else dst.Add(item);
                }
                return dst;
            }
            if (IsCustom(type))
            {
                if (depth >= MaxDepth) return null;
                object n = Create(type);
                CopyFields(v, n, remap, depth + 1);
                return n;
            }
            return v;
        }
    }

    // Instantiate: copies the GameObject tree (new components made with their constructors), then
    // the serialized fields with references into the tree pointing at the copies; Awake/OnEnable
    // run once the copy is parented and placed.
    internal static class Cloner
    {
        internal static T Instantiate<T>(T original, Transform parent, bool hasParent, Vector3? position, Quaternion? rotation) where T : Object
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            GameObject src = original as GameObject ?? (original as Component)?.gameObject;
            // This stub throws for any other Object, such as a ScriptableObject or Material, which
            // Unity's Instantiate copies.
            if (src == null) throw new ArgumentException("Instantiate supports GameObjects and Components only: " + original);
            var map = new Dictionary<Object, Object>();
            GameObject copy;
            Engine.suspend++;
            try
            {
                copy = Build(src, map);
                foreach (KeyValuePair<Object, Object> kv in map)
                    if (kv.Key is Component)
                        Serialization.CopyFields(kv.Key, kv.Value, o => map.TryGetValue(o, out Object n) ? n : o, 0);
                copy.name = src.name + "(Clone)";
                Transform t = copy.transform;
                if (hasParent)
                {
                    t.SetParent(parent, false);
                }
                else if (src.transform.parent != null)
                {
                    t.position = src.transform.position;
                    t.rotation = src.transform.rotation;
                }
                if (position.HasValue) t.position = position.Value;
                if (rotation.HasValue) t.rotation = rotation.Value;
            }
            finally
            {
                Engine.suspend--;
            }
            Engine.Activate(copy);
            return original is GameObject ? (T)(Object)copy : (T)map[original];
        }

        static GameObject Build(GameObject src, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag };
            go.m_Active = src.m_Active;
            map[src] = go;
            foreach (Component c in src.components)
            {
                if (c is Transform t)
                {
                    if (t is RectTransform) go.AddComponent(typeof(RectTransform));
                    map[t] = go.transform;
                    continue;
                }
                var n = (Component)Activator.CreateInstance(c.GetType(), true);
                go.Attach(n);
                map[c] = n;
            }
            foreach (Transform child in src.transform.children)
            {
                Transform ct = Build(child.gameObject, map).transform;
                ct.m_Parent = go.transform;
                go.transform.children.Add(ct);
            }
            return go;
        }
    }
}
