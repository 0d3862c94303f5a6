// Stand-in for the GameSparks SDK's data types (GameSparks.Core): GSData wraps a dictionary of plain JSON
// values (dictionaries, lists, strings, long/double numbers, bools) and saves with Newtonsoft.Json as the
// plain JSON object it holds; GSJson reads and writes such values; GS and GSTypedResponse as the callers use them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using UnityEngine;

namespace GameSparks.Core
{
    [JsonConverter(typeof(GSDataConverter))]
    public class GSData
    {
        private readonly IDictionary<string, object> data;

        public GSData() : this(null) { }
        public GSData(IDictionary<string, object> data) { this.data = data ?? new Dictionary<string, object>(); }

        public IDictionary<string, object> BaseData => data;
        public string JSON => GSJson.To(data);
        public override string ToString() => JSON;

        private object Get(string key) => key != null && data.TryGetValue(key, out var v) ? v : null;
        private static bool IsNumber(object v) => v is long || v is int || v is double || v is float || v is decimal || v is short || v is byte;

        public string GetString(string key)
        {
            var v = Get(key);
            return v is string s ? s : IsNumber(v) || v is bool ? Convert.ToString(v, CultureInfo.InvariantCulture) : null;
        }
        public bool? GetBoolean(string key) => Get(key) is bool b ? b : (bool?)null;
        public int? GetInt(string key) { var v = Get(key); return IsNumber(v) ? Convert.ToInt32(v, CultureInfo.InvariantCulture) : (int?)null; }
        public long? GetLong(string key) { var v = Get(key); return IsNumber(v) ? Convert.ToInt64(v, CultureInfo.InvariantCulture) : (long?)null; }
        public GSData GetGSData(string key) => Wrap(Get(key));
        public List<GSData> GetGSDataList(string key) => Get(key) is IList list ? list.Cast<object>().Select(Wrap).ToList() : null;

        // A nested object stays the same dictionary, so changes through the wrapper reach the parent.
        private static GSData Wrap(object v) => v as GSData ?? (v is IDictionary<string, object> d ? new GSData(d) : null);
    }

    /// <summary>Writes a GSData as its plain JSON object and reads one back (null stays null).</summary>
    public class GSDataConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType) => objectType == typeof(GSData);
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => GSJson.Write(writer, value);
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var dates = reader.DateParseHandling;
            reader.DateParseHandling = DateParseHandling.None;
            try { return GSJson.Read(reader) is IDictionary<string, object> d ? new GSData(d) : null; }
            finally { reader.DateParseHandling = dates; }
        }
    }

    public static class GSJson
    {
        /// <summary>Parses JSON into Dictionary&lt;string, object&gt; / List&lt;object&gt; / string / long / double / bool / null.</summary>
        public static object From(string json)
        {
            using (var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None })
                return reader.Read() ? Read(reader) : null;
        }

        public static string To(object value)
        {
            var sw = new StringWriter(CultureInfo.InvariantCulture);
            using (var writer = new JsonTextWriter(sw)) Write(writer, value);
            return sw.ToString();
        }

        internal static object Read(JsonReader r)
        {
            while (r.TokenType == JsonToken.Comment && r.Read()) { }
            switch (r.TokenType)
            {
                case JsonToken.StartObject:
                    var d = new Dictionary<string, object>();
                    while (r.Read() && r.TokenType != JsonToken.EndObject)
                    {
                        if (r.TokenType != JsonToken.PropertyName) continue;
                        var key = (string)r.Value;
                        r.Read();
                        d[key] = Read(r);
                    }
                    return d;
                case JsonToken.StartArray:
                    var l = new List<object>();
                    while (r.Read() && r.TokenType != JsonToken.EndArray)
                        if (r.TokenType != JsonToken.Comment) l.Add(Read(r));
                    return l;
                case JsonToken.Integer:
                    return r.Value is System.Numerics.BigInteger big ? (object)(double)big : Convert.ToInt64(r.Value, CultureInfo.InvariantCulture);
                case JsonToken.Float:
                    return Convert.ToDouble(r.Value, CultureInfo.InvariantCulture);
                case JsonToken.Date:
                    return Convert.ToString(r.Value, CultureInfo.InvariantCulture);
                default:
                    return r.Value;   // string, bool, null
            }
        }

        internal static void Write(JsonWriter w, object v)
        {
            switch (v)
            {
                case null: w.WriteNull(); break;
                case GSData g: Write(w, g.BaseData); break;
                case string s: w.WriteValue(s); break;
                case IDictionary d:
                    w.WriteStartObject();
                    foreach (DictionaryEntry e in d) { w.WritePropertyName(Convert.ToString(e.Key, CultureInfo.InvariantCulture)); Write(w, e.Value); }
                    w.WriteEndObject();
                    break;
                case IDictionary<string, object> gd:
                    w.WriteStartObject();
                    foreach (var e in gd) { w.WritePropertyName(e.Key); Write(w, e.Value); }
                    w.WriteEndObject();
                    break;
                case IEnumerable list:
                    w.WriteStartArray();
                    foreach (var x in list) Write(w, x);
                    w.WriteEndArray();
                    break;
                case IConvertible _: w.WriteValue(v); break;
                default: Newtonsoft.Json.Linq.JToken.FromObject(v).WriteTo(w); break;
            }
        }
    }

    /// <summary>A server answer: its JSON, the event script's "scriptData" and the "error" object.</summary>
    public class GSTypedResponse
    {
        public GSTypedResponse(GSData response) { BaseData = response ?? new GSData(); }
        public GSData BaseData { get; }
        public string JSONString => BaseData.JSON;
        public GSData ScriptData => BaseData.GetGSData("scriptData");
        public GSData Errors => BaseData.GetGSData("error");
        public bool HasErrors => Errors != null;
    }

    public class PlatformBase
    {
        /// <summary>There is one thread here: the action runs at once.</summary>
        public void ExecuteOnMainThread(Action action) => action?.Invoke();
    }

    public static class GS
    {
        public static PlatformBase GSPlatform { get; } = new PlatformBase();
        /// <summary>
        /// Only writes a log line and changes no state, whereas the GameSparks SDK's GS.Reset drops
        /// its server connection and opens it again; this stub has no connection to reset.
        /// </summary>
        public static void Reset() => Debug.Log("GameSparks: connection reset");
    }
}
