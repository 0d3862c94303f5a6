// Stand-in for JsonFx (JsonFx.Json): JsonReader/JsonWriter handing on to Newtonsoft.Json. Public fields and
// properties; enums written as names and read as names or numbers; fields missing from the text keep their
// defaults; text that does not parse into T gives default(T) (null) instead of an exception.
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;

namespace JsonFx.Json
{
    public static class JsonReader
    {
        public static T Deserialize<T>(string value)
        {
            if (string.IsNullOrWhiteSpace(value)) return default;
            try { return JsonWriter.Serializer.Deserialize<T>(new JsonTextReader(new System.IO.StringReader(value))); }
            catch (Exception) { return default; }
        }
    }

    public static class JsonWriter
    {
        internal static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
            CheckAdditionalContent = true,
            Converters = { new StringEnumConverter() },
        });

        public static string Serialize(object value)
        {
            var sw = new System.IO.StringWriter(System.Globalization.CultureInfo.InvariantCulture);
            Serializer.Serialize(sw, value);
            return sw.ToString();
        }
    }
}
