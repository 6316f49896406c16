// Stand-in for UnityEngine.JsonUtility.ToJson: writes what Unity serializes of an object — its
// public and [SerializeField] fields of serializable types (numbers, strings, enums as numbers,
// [Serializable] classes and structs, arrays and lists of them) — as compact JSON. Fields of other
// class types are left out, as Unity does. Left out: FromJson, pretty printing.
using System;
using System.Collections;
using System.Globalization;
using System.Text;

namespace UnityEngine
{
    public static class JsonUtility
    {
        public static string ToJson(object obj)
        {
            var sb = new StringBuilder();
            WriteObject(sb, obj, 0);
            return sb.ToString();
        }

        private static void WriteObject(StringBuilder sb, object obj, int depth)
        {
            if (depth > 10)
            {
                sb.Append("{}");
                return;
            }
            sb.Append('{');
            bool first = true;
            foreach (var field in Cloner.SerializedFields(obj.GetType()))
            {
                var value = field.GetValue(obj);
                if (!Writable(field.FieldType)) continue;
                if (!first) sb.Append(',');
                first = false;
                sb.Append('"').Append(field.Name).Append("\":");
                WriteValue(sb, value, depth + 1);
            }
            sb.Append('}');
        }

        /// <summary>A serialized field (see Cloner.SerializedFields) other than a reference to engine objects.</summary>
        private static bool Writable(Type type)
        {
            if (type.IsArray) return Writable(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Collections.Generic.List<>)) return Writable(type.GetGenericArguments()[0]);
            return !typeof(Object).IsAssignableFrom(type);
        }

        private static void WriteValue(StringBuilder sb, object value, int depth)
        {
            if (value == null)
            {
                sb.Append("null");
            }
            else if (value is string)
            {
                MiniJSON.Json.WriteString(sb, (string)value);
            }
            else if (value is bool)
            {
                sb.Append((bool)value ? "true" : "false");
            }
            else if (value is Enum)
            {
                sb.Append(Convert.ToInt64(value, CultureInfo.InvariantCulture));
            }
            else if (value.GetType().IsPrimitive)
            {
                sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
            else if (value is IList)
            {
                sb.Append('[');
                bool first = true;
                foreach (var item in (IList)value)
                {
                    if (!first) sb.Append(',');
                    first = false;
                    WriteValue(sb, item, depth);
                }
                sb.Append(']');
            }
            else
            {
                WriteObject(sb, value, depth);
            }
        }
    }
}
