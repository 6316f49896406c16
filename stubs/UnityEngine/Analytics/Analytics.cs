// Stand-in for Unity Analytics (UnityEngine.Analytics, a Unity cloud service; not on this machine). In
// Unity, CustomEvent queues a named event with its parameters and the engine uploads it. What it does
// here: each custom event is written at once as one JSON line, {"name":…,"time":<Unix ms, UTC>,
// "custom_params":{…}}, appended to <persistentDataPath>/unity-analytics.txt; parameter values keep
// their JSON kind (strings, booleans, numbers, null; dictionaries and lists nested), a number that is
// not finite and any other value are written as their invariant text. An event with no name is
// refused with InvalidData and not written.
// Left out: the upload, the service's limits (parameters per event, events per hour, sizes), standard
// events, the other results (NotInitialized, TooManyItems, ...), enabling and disabling.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace UnityEngine.Analytics
{
    public enum AnalyticsResult
    {
        Ok,
        InvalidData
    }

    public static class Analytics
    {
        private static readonly object WriteLock = new object();

        public static AnalyticsResult CustomEvent(string customEventName, IDictionary<string, object> eventData)
        {
            if (string.IsNullOrEmpty(customEventName)) return AnalyticsResult.InvalidData;
            var buffer = new MemoryStream();
            using (var json = new Utf8JsonWriter(buffer, new JsonWriterOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping }))
            {
                json.WriteStartObject();
                json.WriteString("name", customEventName);
                json.WriteNumber("time", DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
                json.WritePropertyName("custom_params");
                WriteValue(json, eventData ?? new Dictionary<string, object>());
                json.WriteEndObject();
            }
            string line = Encoding.UTF8.GetString(buffer.ToArray()) + "\n";
            lock (WriteLock)
            {
                File.AppendAllText(Path.Combine(Application.persistentDataPath, "unity-analytics.txt"), line);
            }
            return AnalyticsResult.Ok;
        }

        private static void WriteValue(Utf8JsonWriter json, object value)
        {
            if (value == null)
            {
                json.WriteNullValue();
            }
            else if (value is string || value is char || value is Enum)
            {
                json.WriteStringValue(value.ToString());
            }
            else if (value is bool)
            {
                json.WriteBooleanValue((bool)value);
            }
            else if (value is sbyte || value is short || value is int || value is long)
            {
                json.WriteNumberValue(Convert.ToInt64(value));
            }
            else if (value is byte || value is ushort || value is uint || value is ulong)
            {
                json.WriteNumberValue(Convert.ToUInt64(value));
            }
            else if (value is decimal)
            {
                json.WriteNumberValue((decimal)value);
            }
            else if (value is float)
            {
                float f = (float)value;
                if (float.IsFinite(f)) json.WriteNumberValue(f);
                else json.WriteStringValue(f.ToString(CultureInfo.InvariantCulture));
            }
            else if (value is double)
            {
                double d = (double)value;
                if (double.IsFinite(d)) json.WriteNumberValue(d);
                else json.WriteStringValue(d.ToString(CultureInfo.InvariantCulture));
            }
            else if (value is IDictionary)
            {
                json.WriteStartObject();
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    json.WritePropertyName(Convert.ToString(entry.Key, CultureInfo.InvariantCulture));
                    WriteValue(json, entry.Value);
                }
                json.WriteEndObject();
            }
            else if (value is IEnumerable)
            {
                json.WriteStartArray();
                foreach (var item in (IEnumerable)value)
                {
                    WriteValue(json, item);
                }
                json.WriteEndArray();
            }
            else
            {
                json.WriteStringValue(Convert.ToString(value, CultureInfo.InvariantCulture));
            }
        }
    }
}
