// Stand-in for the JsonFx.Json library (not served by NuGet): JsonReader.Deserialize<T>, JsonWriter.Serialize
// and [JsonIgnore], handing the work on to Newtonsoft.Json. As JsonFx does, it reads and writes public
// fields and properties that have a setter (a non-public setter too), leaves get-only properties and
// [JsonIgnore] members out, writes enums by name, replaces (never appends to) a field's initial list,
// and marks a value whose class differs from the declared one with a "$type" hint (the class and its
// assembly), which the reader follows. Left out: the rest of JsonFx (its own hint format, data
// readers, custom writers).
using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
    [AttributeUsage(AttributeTargets.Field | AttributeTargets.Property)]
    public sealed class JsonIgnoreAttribute : Attribute
    {
    }

    public class JsonWriterSettings
    {
        public bool PrettyPrint;
    }

    public static class JsonReader
    {
        public static T Deserialize<T>(string value)
        {
            return JsonConvert.DeserializeObject<T>(value, JsonFxContract.Settings(false));
        }
    }

    public static class JsonWriter
    {
        public static string Serialize(object value)
        {
            return Serialize(value, new JsonWriterSettings());
        }

        public static string Serialize(object value, JsonWriterSettings settings)
        {
            return JsonConvert.SerializeObject(value, JsonFxContract.Settings(settings.PrettyPrint));
        }
    }

    internal sealed class JsonFxContract : DefaultContractResolver
    {
        private static readonly JsonFxContract Instance = new JsonFxContract();

        internal static JsonSerializerSettings Settings(bool prettyPrint)
        {
            var settings = new JsonSerializerSettings
            {
                ContractResolver = Instance,
                Formatting = prettyPrint ? Formatting.Indented : Formatting.None,
                ObjectCreationHandling = ObjectCreationHandling.Replace,
                TypeNameHandling = TypeNameHandling.Auto
            };
            settings.Converters.Add(new StringEnumConverter());
            return settings;
        }

        protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
        {
            var property = base.CreateProperty(member, memberSerialization);
            if (member.GetCustomAttribute<JsonIgnoreAttribute>() != null) property.Ignored = true;
            var info = member as PropertyInfo;
            if (info != null)
            {
                if (info.GetSetMethod(true) == null) property.Ignored = true;
                else property.Writable = true;
            }
            return property;
        }
    }
}
