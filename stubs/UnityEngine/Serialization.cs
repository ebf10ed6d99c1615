// Stand-in for the Unity engine, written for this project: which fields Unity serializes, the
// defaults it gives them, the copy that Instantiate makes, and JsonUtility (handed on to
// System.Text.Json).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Serialization;
using System.Text.Json.Serialization.Metadata;

namespace UnityEngine
{
    internal static class Serialization
    {
        static readonly Assembly engine = typeof(Object).Assembly;

        static bool isList(Type type) { return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>); }

        static Type elementType(Type type) { return type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0]; }

        // A [Serializable] class or struct of the game's or the engine's own, not a generic container.
        static bool plainSerializable(Type type)
        {
            return (type.Attributes & TypeAttributes.Serializable) != 0 && !type.IsGenericType && !type.IsAbstract
                && type.Assembly != typeof(object).Assembly && !typeof(Object).IsAssignableFrom(type);
        }

        internal static bool serializable(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return true;
            if ((type.IsArray && type.GetArrayRank() == 1) || isList(type))
            {
                Type element = elementType(type);
                return !element.IsArray && !isList(element) && serializable(element);
            }
            return plainSerializable(type);
        }

        internal static IEnumerable<FieldInfo> serializedFields(Type type)
        {
            for (Type t = type; t != null && t.Assembly != engine && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if ((field.IsPublic || field.IsDefined(typeof(SerializeField))) && !field.IsInitOnly
                        && !field.IsNotSerialized && serializable(field.FieldType))
                    {
                        yield return field;
                    }
                }
            }
        }

        /// <summary>
        /// Null serialized fields get what Unity's deserialization leaves there: "" for a string, an
        /// empty list or array, a new instance of a [Serializable] class.
        /// </summary>
        internal static void applyDefaults(object target, int depth)
        {
            foreach (FieldInfo field in serializedFields(target.GetType()))
            {
                Type type = field.FieldType;
                if (field.GetValue(target) != null || typeof(Object).IsAssignableFrom(type)) continue;
                if (type == typeof(string)) field.SetValue(target, "");
                else if (type.IsArray) field.SetValue(target, Array.CreateInstance(type.GetElementType(), 0));
                else if (isList(type)) field.SetValue(target, Activator.CreateInstance(type));
                else if (depth < 7 && !type.IsValueType)
                {
                    object value = Activator.CreateInstance(type, true);
                    applyDefaults(value, depth + 1);
                    field.SetValue(target, value);
                }
            }
        }

        internal static GameObject cloneHierarchy(GameObject source, Transform parent)
        {
            var map = new Dictionary<object, object>();
            GameObject copy = cloneObjects(source, parent, map);
            foreach (var pair in map.ToArray())
            {
                if (pair.Key is Component original && !(original is Transform))
                {
                    foreach (FieldInfo field in serializedFields(original.GetType()))
                    {
                        field.SetValue(pair.Value, copyValue(field.GetValue(original), map));
                    }
                    applyDefaults(pair.Value, 0);
                }
            }
            return copy;
        }

        static GameObject cloneObjects(GameObject source, Transform parent, Dictionary<object, object> map)
        {
            var copy = new GameObject(source.name);
            copy.SetActive(source.activeSelf);
            map[source] = copy;
            if (source.transform is RectTransform) copy.AddComponent<RectTransform>();
            // Only world position and local scale carry over to the copy in this stub, whereas
            // Unity's Instantiate also gives the copy the source's rotation.
            copy.transform.position = source.transform.position;
            copy.transform.localScale = source.transform.localScale;
            copy.transform.parent = parent;
            map[source.transform] = copy.transform;
            foreach (Component component in source.components.Skip(1))
            {
                Component clone = (Component) Activator.CreateInstance(component.GetType(), true);
                clone.owner = copy;
                // The engine's own state of a component (text, colour, sprite, size...) is copied as is.
                for (Type t = component.GetType(); t != null; t = t.BaseType)
                {
                    if (t.Assembly != engine || t == typeof(Component) || t == typeof(Object)) continue;
                    foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        field.SetValue(clone, field.GetValue(component));
                    }
                }
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (Transform child in source.transform.children.ToArray())
            {
                cloneObjects(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        static object copyValue(object value, Dictionary<object, object> map)
        {
            if (value == null || value is string || value.GetType().IsValueType) return value;
            if (value is Object) return map.TryGetValue(value, out object mapped) ? mapped : value;
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(array.GetType().GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++) copy.SetValue(copyValue(array.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list)
            {
                IList copy = (IList) Activator.CreateInstance(value.GetType());
                foreach (object item in list) copy.Add(copyValue(item, map));
                return copy;
            }
            object instance = Activator.CreateInstance(value.GetType(), true);
            foreach (FieldInfo field in serializedFields(value.GetType()))
            {
                field.SetValue(instance, copyValue(field.GetValue(value), map));
            }
            return instance;
        }

        // System.Text.Json sees only the fields Unity would write.
        internal static readonly JsonSerializerOptions json = options(false);
        internal static readonly JsonSerializerOptions prettyJson = options(true);

        static JsonSerializerOptions options(bool indented)
        {
            var resolver = new DefaultJsonTypeInfoResolver();
            resolver.Modifiers.Add(info =>
            {
                if (info.Kind != JsonTypeInfoKind.Object) return;
                HashSet<string> kept = new HashSet<string>(serializedFields(info.Type).Select(f => f.Name));
                for (int i = info.Properties.Count - 1; i >= 0; i--)
                {
                    if (!(info.Properties[i].AttributeProvider is FieldInfo field) || !kept.Contains(field.Name)) info.Properties.RemoveAt(i);
                }
            });
            return new JsonSerializerOptions
            {
                IncludeFields = true,
                Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
                WriteIndented = indented,
                TypeInfoResolver = resolver,
                NumberHandling = JsonNumberHandling.AllowNamedFloatingPointLiterals
            };
        }
    }

    public static class JsonUtility
    {
        public static string ToJson(object obj) { return ToJson(obj, false); }

        public static string ToJson(object obj, bool prettyPrint)
        {
            return JsonSerializer.Serialize(obj, obj.GetType(), prettyPrint ? Serialization.prettyJson : Serialization.json);
        }

        public static T FromJson<T>(string json) { return JsonSerializer.Deserialize<T>(json, Serialization.json); }
    }
}
