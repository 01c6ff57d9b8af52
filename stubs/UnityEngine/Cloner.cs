// Stand-in for the Unity engine (UnityEngine): Instantiate's cloning (serialized fields by Unity's rules, references into the clone remapped).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly Dictionary<Type, List<FieldInfo>> Fields = new Dictionary<Type, List<FieldInfo>>();

        internal static GameObject Instantiate(GameObject source, Transform parent, bool worldPositionStays)
        {
            if (source == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);

            // The whole hierarchy first, then the fields (so references into it can be remapped), then the messages.
            GameObject clone = CloneTree(source, map);
            clone._name = source._name + "(Clone)";
            foreach (KeyValuePair<Object, Object> pair in map)
            {
                // No ISerializationCallbackReceiver callbacks run in this stub, while Unity's
                // Instantiate calls OnBeforeSerialize on the source and OnAfterDeserialize on the
                // clone.
                if (pair.Key is Component c && !(c is Transform)) CopyFields(c, pair.Value, c.GetType(), map, 0);
            }
            Transform t = clone._t;
            if (parent != null) t.Attach(parent);
            if (parent == null || worldPositionStays)
            {
                t.position = source._t.position;
                t.rotation = source._t.rotation;
            }
            clone.RefreshTree();
            return clone;
        }

        private static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
        {
            var go = new GameObject(source._name, source._t is RectTransform) { tag = source.tag, layer = source.layer, _activeSelf = source._activeSelf };
            map[source] = go;
            map[source._t] = go._t;
            go._t.CopyFrom(source._t);
            foreach (Component c in source._comps)
            {
                if (c is Transform || c._destroyed) continue;
                Component copy = go.Attach(c.GetType());
                map[c] = copy;
                if (c is Behaviour b) ((Behaviour)copy)._enabled = b._enabled;
            }
            foreach (Transform child in source._t._children) CloneTree(child._go, map)._t.Attach(go._t);
            return go;
        }

        private static void CopyFields(object from, object to, Type type, Dictionary<Object, Object> map, int depth)
        {
            if (!Fields.TryGetValue(type, out List<FieldInfo> fields))
            {
                fields = new List<FieldInfo>();
                for (Type t = type; t != null; t = t.BaseType)
                {
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute)) && (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && Serializable(f.FieldType)) fields.Add(f);
                    }
                }
                Fields[type] = fields;
            }
            foreach (FieldInfo f in fields) f.SetValue(to, CloneValue(f.GetValue(from), f.FieldType, map, depth));
        }

        // Unity's serializable field types: primitives, enums, strings, engine objects and structs, [Serializable] types, one-level arrays and lists of those.
        private static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || IsEngineStruct(t)) return true;
            if (t.IsArray) return t.GetArrayRank() == 1 && IsElement(t.GetElementType());
            if (IsList(t)) return IsElement(t.GetGenericArguments()[0]);
            return t.IsDefined(typeof(SerializableAttribute), false) && !t.IsAbstract && !typeof(Delegate).IsAssignableFrom(t)
                && !(t.Namespace ?? "").StartsWith("System");
        }

        private static bool IsElement(Type t) => !t.IsArray && !IsList(t) && Serializable(t);
        private static bool IsList(Type t) => t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        private static bool IsEngineStruct(Type t) => t.IsValueType && (t.Namespace ?? "").StartsWith("UnityEngine");

        private static object CloneValue(object value, Type type, Dictionary<Object, Object> map, int depth)
        {
            // A null field of a [Serializable] class type stays null in this stub's clone, unlike
            // Unity, whose serializer gives such a field a new default instance.
            if (value == null) return null;
            if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || IsEngineStruct(type)) return value;
            if (type.IsArray)
            {
                var from = (Array)value;
                Type element = type.GetElementType();
                Array array = Array.CreateInstance(element, from.Length);
                for (int i = 0; i < from.Length; i++) array.SetValue(CloneValue(from.GetValue(i), element, map, depth), i);
                return array;
            }
            if (IsList(type))
            {
                Type element = type.GetGenericArguments()[0];
                var list = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value) list.Add(CloneValue(item, element, map, depth));
                return list;
            }
            if (depth >= 10) return null;
            object copy = New(type);
            CopyFields(value, copy, type, map, depth + 1);
            return copy;
        }

        // With the parameterless constructor (field initializers run) when there is one, as Unity does.
        private static object New(Type type) => type.IsValueType || type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
            ? Activator.CreateInstance(type, true) : RuntimeHelpers.GetUninitializedObject(type);
    }
}
