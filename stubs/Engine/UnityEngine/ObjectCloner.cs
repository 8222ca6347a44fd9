// Part of the engine stand-in (not a Unity API): copies a GameObject tree the way Unity's Instantiate does:
// serialized fields copied, lists, arrays and [Serializable] classes deep-copied, references into the tree remapped.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class ObjectCloner
    {
        static readonly object Skip = new object();
        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();

        internal static Dictionary<Object, Object> CloneTree(GameObject source)
        {
            var map = new Dictionary<Object, Object>();
            CreateObjects(source, null, map);
            foreach (var pair in map.ToList())
                if (pair.Key is Component) CopyFields(pair.Key, pair.Value, map);
            return map;
        }

        static void CreateObjects(GameObject src, Transform parent, Dictionary<Object, Object> map)
        {
            var go = new GameObject(src.name) { tag = src.tag, layer = src.layer, isStatic = src.isStatic };
            if (!src.activeSelf) go.SetActive(false);
            map[src] = go;
            foreach (var c in src.components.Where(c => !c.destroyed))
            {
                Component copy;
                if (c is Transform)
                {
                    copy = c.GetType() == typeof(Transform) ? go.transform : go.AddComponent(c.GetType());
                }
                else
                {
                    copy = (Component)Activator.CreateInstance(c.GetType(), true);
                    copy.gameObjectRef = go;
                    go.components.Add(copy);
                }
                map[c] = copy;
            }
            if (parent != null) { go.transform.SetParentQuiet(parent); }
            foreach (var child in src.transform.children.ToList()) CreateObjects(child.gameObject, go.transform, map);
        }

        static FieldInfo[] SerializedFields(Type type)
        {
            if (fieldCache.TryGetValue(type, out var fields)) return fields;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                bool engineType = t.Assembly == typeof(Object).Assembly;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsNotSerialized || f.IsInitOnly || f.IsLiteral) continue;
                    if (f.IsDefined(typeof(CompilerGeneratedAttribute)) && !f.IsDefined(typeof(SerializeField)) && !engineType) continue;
                    if (InterfaceTyped(f.FieldType)) continue; // Unity does not serialize interface fields (nor their lists)
                    if (engineType || f.IsPublic || f.IsDefined(typeof(SerializeField))) list.Add(f);
                }
            }
            return fieldCache[type] = list.ToArray();
        }

        static bool InterfaceTyped(Type t) =>
            (t.IsArray ? t.GetElementType() : t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>) ? t.GetGenericArguments()[0] : t).IsInterface;

        internal static void CopyFields(object src, object dst, Dictionary<Object, Object> map, int depth = 0)
        {
            foreach (var f in SerializedFields(src.GetType()))
            {
                var v = CloneValue(f.GetValue(src), map, depth);
                if (v != Skip) f.SetValue(dst, v);
            }
        }

        static object CloneValue(object v, Dictionary<Object, Object> map, int depth)
        {
            switch (v)
            {
                // A null field stays null in this stub, whereas Unity's copy gives a null field of
                // a [Serializable] class type a new default instance.
                case null: return null;
                case Object o: return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string _: return v;
                case Delegate _: return Skip;
                case Events.UnityEventBase e: return e.CloneWith(map);
            }
            var type = v.GetType();
            // Structs are returned as they are, so an Object reference held inside a struct still
            // points into the source tree; Unity remaps such references as well.
            if (type.IsPrimitive || type.IsEnum || type.IsValueType) return v;
            if (depth > 10) return Skip;
            if (v is Array arr)
            {
                var copy = Array.CreateInstance(type.GetElementType(), arr.Length);
                for (int i = 0; i < arr.Length; i++) { var e = CloneValue(arr.GetValue(i), map, depth + 1); copy.SetValue(e == Skip ? null : e, i); }
                return copy;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in (IList)v) { var e = CloneValue(item, map, depth + 1); list.Add(e == Skip ? null : e); }
                return list;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false) && !typeof(IEnumerable).IsAssignableFrom(type))
            {
                object copy;
                try { copy = Activator.CreateInstance(type, true); }
                catch (MissingMethodException) { copy = RuntimeHelpers.GetUninitializedObject(type); }
                CopyFields(v, copy, map, depth + 1);
                return copy;
            }
            return Skip;
        }
    }
}
