// Stand-in for JsonFx's JsonReader (third-party plug-in); the parsing is done by Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Numerics;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace JsonFx.Json
{
    /// <summary>
    /// Reads JSON the way JsonFx does. Where the target type is object, values come back untyped:
    /// objects as Dictionary&lt;string, object&gt;, arrays as a typed array of the items' common type
    /// (Dictionary&lt;string, object&gt;[], int[], string[] ...) or object[] when the items differ or
    /// the array is empty, whole numbers as int where they fit else long, other numbers as double,
    /// and strings stay strings (dates are not parsed).
    /// </summary>
    public class JsonReader
    {
        private static readonly JsonSerializerSettings _settings = new JsonSerializerSettings
        {
            DateParseHandling = DateParseHandling.None,
            Converters = { new UntypedValueConverter() },
        };

        public static object Deserialize(string value)
        {
            return Deserialize(value, typeof(object));
        }

        public static T Deserialize<T>(string value)
        {
            return (T)Deserialize(value, typeof(T));
        }

        public static object Deserialize(string value, Type type)
        {
            if (string.IsNullOrWhiteSpace(value))
            {
                return null;
            }
            // Typed targets go through Newtonsoft's own member binding, so JsonFx's attributes
            // such as JsonName have no effect here. Only values whose declared type is object take
            // the untyped forms described above.
            return JsonConvert.DeserializeObject(value, type, _settings);
        }

        internal static object ToUntyped(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Object:
                    Dictionary<string, object> members = new Dictionary<string, object>();
                    foreach (JProperty property in ((JObject)token).Properties())
                    {
                        members[property.Name] = ToUntyped(property.Value);
                    }
                    return members;
                case JTokenType.Array:
                    return ToUntypedArray((JArray)token);
                case JTokenType.Integer:
                    object number = ((JValue)token).Value;
                    if (number is BigInteger)
                    {
                        return (double)(BigInteger)number;
                    }
                    long whole = Convert.ToInt64(number);
                    if (whole >= int.MinValue && whole <= int.MaxValue)
                    {
                        return (int)whole;
                    }
                    return whole;
                case JTokenType.Float:
                    return Convert.ToDouble(((JValue)token).Value);
                case JTokenType.Null:
                case JTokenType.Undefined:
                    return null;
                default:
                    return ((JValue)token).Value;
            }
        }

        private static Array ToUntypedArray(JArray array)
        {
            ArrayList items = new ArrayList();
            Type itemType = null;
            bool itemTypeSet = false;
            foreach (JToken itemToken in array)
            {
                object item = ToUntyped(itemToken);
                items.Add(item);
                if (item == null)
                {
                    if (itemType != null && itemType.IsValueType)
                    {
                        itemType = null;
                    }
                }
                else if (itemType != null && !itemType.IsAssignableFrom(item.GetType()))
                {
                    itemType = item.GetType().IsAssignableFrom(itemType) ? item.GetType() : null;
                }
                else if (!itemTypeSet)
                {
                    itemType = item.GetType();
                }
                itemTypeSet = true;
            }
            if (itemType != null && itemType != typeof(object))
            {
                return items.ToArray(itemType);
            }
            return items.ToArray();
        }

        private class UntypedValueConverter : JsonConverter
        {
            public override bool CanWrite
            {
                get { return false; }
            }

            public override bool CanConvert(Type objectType)
            {
                return objectType == typeof(object);
            }

            public override object ReadJson(Newtonsoft.Json.JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                return ToUntyped(JToken.Load(reader));
            }

            public override void WriteJson(Newtonsoft.Json.JsonWriter writer, object value, JsonSerializer serializer)
            {
                throw new NotSupportedException();
            }
        }
    }
}
