// Stand-in for the prefabs that Addressables would load: a blank prefab hands out any concrete component a
// script asks it for, with its serialized fields as an unwired prefab leaves them (lists and arrays empty,
// references to engine objects filled with blank objects of the declared type). A prefab file under the
// project (JSON: "m_Script" names the script, "m_Children" lists child objects in the same form, other keys set
// the script's serialized fields; an object value makes a blank child holding the field's type or its own
// "m_Script", or with "m_Ref" (a path of child names from the field's owner) refers to an object made before
// it; "m_AnchoredPosition" places an object, as buttons that menus navigate by position need; an engine
// component's own state is set by its property name, e.g. a CanvasGroup's "alpha" or a ParticleSystem's
// "main": { "loop": false }) gives the fields and children a menu needs beyond that.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json.Linq;

namespace UnityEngine
{
    internal static class BlankPrefab
    {
        private const int MAX_DEPTH = 4;

        internal static GameObject Create(string name)
        {
            return new GameObject(name, true) { _blank = true };
        }

        internal static bool CanAdd(Type type)
        {
            return typeof(Component).IsAssignableFrom(type) && !type.IsAbstract && !typeof(Transform).IsAssignableFrom(type);
        }

        /// <summary>Fills the null references and collections of a component's serialized fields.</summary>
        internal static void Fill(Component component, int depth)
        {
            foreach (var field in PrefabCopier.SerializedFields(component.GetType()))
            {
                object value = field.GetValue(component);
                if (value is IList list && typeof(Object).IsAssignableFrom(list.GetType().IsArray ? list.GetType().GetElementType() : list.GetType().GetGenericArguments()[0]))
                {
                    // A script that sizes its own array of references gets a blank in each empty slot.
                    var element = list.GetType().IsArray ? list.GetType().GetElementType() : list.GetType().GetGenericArguments()[0];
                    for (int i = 0; i < list.Count; i++) list[i] ??= MakeBlank(element, $"{field.Name}[{i}]", component.gameObject, depth);
                }
                if (value != null) continue;
                object blank = MakeBlank(field.FieldType, field.Name, component.gameObject, depth);
                if (blank != null) field.SetValue(component, blank);
            }
        }

        private static object MakeBlank(Type type, string name, GameObject owner, int depth)
        {
            if (type.IsArray) return Array.CreateInstance(type.GetElementType(), 0);
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return Activator.CreateInstance(type);
            // A GameObject field most often holds a prefab to instantiate: a blank asset outside the hierarchy.
            if (type == typeof(GameObject)) return Create(name);
            if (typeof(Component).IsAssignableFrom(type))
            {
                if (!CanAdd(type) && type != typeof(RectTransform) && type != typeof(Transform)) return null;
                var child = Child(name, owner);
                if (!CanAdd(type)) return child.transform;
                if (typeof(MonoBehaviour).IsAssignableFrom(type) && depth >= MAX_DEPTH) return null;
                var component = child.AddComponentUnfilled(type);
                Fill(component, depth + 1);
                EngineLoop.Added(component);
                return component;
            }
            if (typeof(Object).IsAssignableFrom(type) && !type.IsAbstract && type.GetConstructor(Type.EmptyTypes) != null)
            {
                var asset = (Object)Activator.CreateInstance(type);
                asset.name = name;
                return asset;
            }
            if (type.IsClass && type.Attributes.HasFlag(TypeAttributes.Serializable) && type != typeof(string) && type.GetConstructor(Type.EmptyTypes) != null)
            {
                return Activator.CreateInstance(type);
            }
            return null;
        }

        private static GameObject Child(string name, GameObject owner)
        {
            var child = new GameObject(name, owner._isAsset) { _blank = true };
            child.transform.SetParent(owner.transform, false);
            return child;
        }

        /// <summary>Reads a prefab file: a blank prefab with the named script and the given fields.</summary>
        internal static GameObject Load(string path)
        {
            var json = JObject.Parse(File.ReadAllText(path));
            var root = Create(Path.GetFileNameWithoutExtension(path));
            Apply(root, json, null, 0);
            return root;
        }

        private static Component Apply(GameObject go, JObject json, Type declared, int depth)
        {
            foreach (var child in json["m_Children"] ?? new JArray())
            {
                Apply(Child((string)child["m_Name"] ?? "Child", go), (JObject)child, null, depth + 1);
            }
            if (json["m_AnchoredPosition"] is JObject position) ((RectTransform)go.transform).anchoredPosition = position.ToObject<Vector2>();
            var script = json["m_Script"] != null ? FindType((string)json["m_Script"]) : declared;
            if (script == null || !CanAdd(script)) return null;
            var component = go.AddComponentUnfilled(script);
            foreach (var property in json.Properties().Where(p => !p.Name.StartsWith("m_")))
            {
                var field = PrefabCopier.SerializedFields(script).FirstOrDefault(f => f.Name == property.Name);
                // An engine component's own serialized state (a CanvasGroup's alpha, ...) is set by its property name.
                var engineProperty = field == null && script.Assembly == typeof(Object).Assembly ? script.GetProperty(property.Name) : null;
                if (engineProperty != null && engineProperty.CanWrite)
                {
                    engineProperty.SetValue(component, property.Value.ToObject(engineProperty.PropertyType));
                    continue;
                }
                if (engineProperty != null && property.Value is JObject module)
                {
                    // A module (a ParticleSystem's "main") writes through to its component.
                    object value = engineProperty.GetValue(component);
                    foreach (var item in module.Properties())
                    {
                        var moduleProperty = value.GetType().GetProperty(item.Name) ?? throw new InvalidDataException($"{script.Name}.{property.Name} has no {item.Name}");
                        moduleProperty.SetValue(value, item.Value.ToObject(moduleProperty.PropertyType));
                    }
                    continue;
                }
                if (field == null) throw new InvalidDataException($"{script.Name} has no serialized field {property.Name}");
                field.SetValue(component, Value(field.FieldType, property.Name, property.Value, go, depth));
            }
            Fill(component, depth);
            return component;
        }

        private static object Value(Type type, string name, JToken token, GameObject owner, int depth)
        {
            Type element = type.IsArray ? type.GetElementType()
                : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
            if (element != null && token is JArray array && typeof(Object).IsAssignableFrom(element))
            {
                var items = array.Select((item, i) => Value(element, $"{name}[{i}]", item, owner, depth)).ToList();
                if (type.IsArray)
                {
                    var result = Array.CreateInstance(element, items.Count);
                    for (int i = 0; i < items.Count; i++) result.SetValue(items[i], i);
                    return result;
                }
                var list = (IList)Activator.CreateInstance(type);
                foreach (var item in items) list.Add(item);
                return list;
            }
            if (typeof(Object).IsAssignableFrom(type) && token is JObject json)
            {
                if (json["m_Ref"] != null)
                {
                    var target = ((string)json["m_Ref"]).Split('/').Aggregate(owner.transform, (parent, child_name) => parent.Children().First(c => c.gameObject.name == child_name));
                    return type == typeof(GameObject) ? target.gameObject : target.gameObject._components.FirstOrDefault(type.IsInstanceOfType);
                }
                var child = Child((string)json["m_Name"] ?? name, owner);
                var component = Apply(child, json, typeof(Component).IsAssignableFrom(type) ? type : null, depth + 1);
                return type == typeof(GameObject) ? child : typeof(Transform).IsAssignableFrom(type) ? child.transform : component;
            }
            return token.ToObject(type);
        }

        private static Type FindType(string name)
        {
            return AppDomain.CurrentDomain.GetAssemblies()
                .Select(a => a.GetType(name))
                .FirstOrDefault(t => t != null)
                ?? throw new InvalidDataException("No script named " + name);
        }
    }
}
