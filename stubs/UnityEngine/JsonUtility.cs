// Stand-in for the Unity engine's JsonUtility, handing on to System.Text.Json: public fields and
// [SerializeField] fields are read and written, enums as numbers, keys missing from the text leave
// their fields at the defaults.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static T FromJson<T>(string json)
        {
            return (T)FromJson(json, typeof(T));
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            return Read(JsonNode.Parse(json), type);
        }

        public static string ToJson(object obj)
        {
            return obj == null ? "" : Write(obj).ToJsonString();
        }

        static IEnumerable<FieldInfo> Fields(Type type)
        {
            // Unlike Unity, which skips fields whose custom class or struct lacks
            // [System.Serializable], this stub reads and writes them.
            return type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
                .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsNotSerialized && !f.IsInitOnly);
        }

        static Type ElementType(Type type)
        {
            if (type.IsArray)
            {
                return type.GetElementType();
            }
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : null;
        }

        static object Read(JsonNode node, Type type)
        {
            if (node == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            if (type == typeof(string))
            {
                return node is JsonValue v && v.GetValueKind() == JsonValueKind.String ? v.GetValue<string>() : node.ToJsonString();
            }
            if (type.IsEnum)
            {
                return Enum.ToObject(type, Convert.ToInt64(Number(node)));
            }
            if (type == typeof(bool))
            {
                JsonValueKind kind = node.GetValueKind();
                return kind == JsonValueKind.True || (kind == JsonValueKind.Number && Number(node) != 0);
            }
            if (type.IsPrimitive || type == typeof(decimal))
            {
                return Convert.ChangeType(Number(node), type);
            }
            // A top-level array or List is read here too, where Unity's FromJson throws an
            // ArgumentException.
            Type element = ElementType(type);
            if (element != null)
            {
                IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(element));
                foreach (JsonNode item in node as JsonArray ?? new JsonArray())
                {
                    list.Add(Read(item, element));
                }
                if (!type.IsArray)
                {
                    return list;
                }
                Array array = Array.CreateInstance(element, list.Count);
                list.CopyTo(array, 0);
                return array;
            }
            object obj = Activator.CreateInstance(type, true);
            if (node is JsonObject o)
            {
                foreach (FieldInfo f in Fields(type))
                {
                    if (o.TryGetPropertyValue(f.Name, out JsonNode value))
                    {
                        f.SetValue(obj, Read(value, f.FieldType));
                    }
                }
            }
            return obj;
        }

        static double Number(JsonNode node)
        {
            JsonValue v = (JsonValue)node;
            switch (v.GetValueKind())
            {
                case JsonValueKind.Number:
                    return v.GetValue<double>();
                case JsonValueKind.String:
                    return double.TryParse(v.GetValue<string>(), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out double d) ? d : 0;
                case JsonValueKind.True:
                    return 1;
                default:
                    return 0;
            }
        }

        static JsonNode Write(object value)
        {
            if (value == null)
            {
                // Null fields are written as JSON null here, whereas Unity writes a null string
                // field as an empty string.
                return null;
            }
            Type type = value.GetType();
            if (value is string || type.IsPrimitive)
            {
                return JsonSerializer.SerializeToNode(value, type);
            }
            if (type.IsEnum)
            {
                return JsonValue.Create(Convert.ToInt64(value));
            }
            if (ElementType(type) != null)
            {
                return new JsonArray(((IEnumerable)value).Cast<object>().Select(Write).ToArray());
            }
            JsonObject o = new JsonObject();
            foreach (FieldInfo f in Fields(type))
            {
                o[f.Name] = Write(f.GetValue(value));
            }
            return o;
        }
    }
}
