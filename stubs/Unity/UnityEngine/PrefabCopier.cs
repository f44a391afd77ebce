// Stand-in for Unity's Instantiate: copies a GameObject, its children and its components, with the
// components' serialized fields copied and references inside the copied hierarchy pointed at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal static class PrefabCopier
    {
        private static readonly Dictionary<Type, FieldInfo[]> _fields = new Dictionary<Type, FieldInfo[]>();

        /// <summary>Public and [SerializeField] instance fields, base classes included, as Unity serializes them.</summary>
        internal static FieldInfo[] SerializedFields(Type type)
        {
            if (_fields.TryGetValue(type, out var found)) return found;
            var list = new List<FieldInfo>();
            for (var t = type; t != null && t != typeof(object) && !(t.Assembly == typeof(Object).Assembly && typeof(Object).IsAssignableFrom(t)); t = t.BaseType)
            {
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.Attributes.HasFlag(FieldAttributes.NotSerialized) || f.IsInitOnly) continue;
                    if (f.IsPublic || f.GetCustomAttribute<SerializeField>() != null) list.Add(f);
                }
            }
            return _fields[type] = list.ToArray();
        }

        /// <summary>The engine's own state of a stand-in component: every field but the hierarchy links.</summary>
        private static IEnumerable<FieldInfo> EngineFields(Type type)
        {
            for (var t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                if (t.Assembly != typeof(Object).Assembly) continue;
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.Name is "_gameObject" or "_parent" or "_children" or "_awoken" or "_started" or "_destroyed") continue;
                    yield return f;
                }
            }
        }

        /// <summary>Set while a copy is built, so that nothing wakes before its fields are copied.</summary>
        internal static bool _copying;

        internal static GameObject Copy(GameObject source, Transform parent)
        {
            _copying = true;
            GameObject copy;
            try
            {
                var map = new Dictionary<Object, Object>();
                var pairs = new List<(Component, Component)>();
                copy = CopyTree(source, map, pairs);
                foreach (var (from, to) in pairs)
                {
                    foreach (var f in EngineFields(from.GetType())) f.SetValue(to, Remap(f.GetValue(from), map, 0));
                    foreach (var f in SerializedFields(from.GetType())) f.SetValue(to, Remap(f.GetValue(from), map, 0));
                }
                copy.name = source.name + "(Clone)";
                copy.transform.SetParent(parent, false);
            }
            finally
            {
                _copying = false;
            }
            if (copy.activeInHierarchy) EngineLoop.Activated(copy);
            return copy;
        }

        private static GameObject CopyTree(GameObject source, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(source.name) { _activeSelf = source._activeSelf, _blank = source._blank };
            map[source] = copy;
            foreach (var component in source._components.Where(c => !c._destroyed))
            {
                Component to;
                if (component is Transform)
                {
                    to = copy.transform;
                }
                else
                {
                    to = (Component)Activator.CreateInstance(component.GetType(), true);
                    copy.Attach(to);
                }
                map[component] = to;
                pairs.Add((component, to));
            }
            foreach (var child in source.transform.Children())
            {
                var child_copy = CopyTree(child.gameObject, map, pairs);
                child_copy.transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        private static object Remap(object value, Dictionary<Object, Object> map, int depth)
        {
            switch (value)
            {
                case null:
                    return null;
                case Object o:
                    return map.TryGetValue(o, out var mapped) ? mapped : o;
                case string:
                    return value;
                case Array array:
                    var new_array = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                    for (int i = 0; i < array.Length; i++) new_array.SetValue(Remap(array.GetValue(i), map, depth + 1), i);
                    return new_array;
                case IList list when value.GetType().IsGenericType && value.GetType().GetGenericTypeDefinition() == typeof(List<>):
                    var new_list = (IList)Activator.CreateInstance(value.GetType());
                    foreach (var item in list) new_list.Add(Remap(item, map, depth + 1));
                    return new_list;
            }
            var type = value.GetType();
            // A [Serializable] class with no public parameterless constructor, or nested eight
            // levels deep, is handed back as the same instance here, so the copy and the original
            // share it; Unity copies such instances by value.
            if (type.IsClass && type.Attributes.HasFlag(TypeAttributes.Serializable) && depth < 8 && type.GetConstructor(Type.EmptyTypes) != null)
            {
                var copy = Activator.CreateInstance(type);
                foreach (var f in SerializedFields(type)) f.SetValue(copy, Remap(f.GetValue(value), map, depth + 1));
                return copy;
            }
            return value;
        }
    }
}
