/*
 * Wraps JsonFx: Read expects a JSON object whose values all convert to T, and Write serializes any
 * value.
 */
using System.Collections.Generic;
using JsonFx.Json;

public class Json
{
    public static Dictionary<string, T> Read<T>(string json)
    {
        return JsonReader.Deserialize<Dictionary<string, T>>(json);
    }

    public static string Write<T>(T dic)
    {
       return JsonWriter.Serialize(dic);
    }
}
