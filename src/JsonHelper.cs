/*
 * Wraps Json.NET's JsonConvert to turn objects into indented JSON and back, as untyped, typed or
 * list results.
 */
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class JsonHelper {

    public static string Serialize(object obj)
    {
        // Replaces JsonConvert.DefaultSettings for the whole process on each call, so later
        // JsonConvert calls elsewhere also indent and skip reference loops.
        JsonConvert.DefaultSettings = () => new JsonSerializerSettings
        {
            Formatting = Formatting.Indented
            ,ReferenceLoopHandling = ReferenceLoopHandling.Ignore
        };

        return JsonConvert.SerializeObject(obj);
    }

    public static object Deserialize(string _json)
    {
        // Without a target type, Json.NET returns a JObject, a JArray or a plain value.
        return JsonConvert.DeserializeObject(_json);
    }

    public static T Deserialize<T>(string _json)
    {
        return JsonConvert.DeserializeObject<T>(_json);
    }

    public static List<T> DeserializeToList<T>(string _json)
    {
        return JsonConvert.DeserializeObject<List<T>>(_json);
    }



    public static void Write()
    {

    }

    public static void Write(object jsonObj, string fileName, string path)
    {
        Serialize(jsonObj);
    }

    public static void Read()
    {

    }

    public static void Read(string url)
    {

    }
}
