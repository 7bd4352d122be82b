/*
 * Serializes and deserializes through Json.NET, with one shared settings object for both
 * directions. Its two converters write ObscuredInt and ObscuredFloat as plain JSON numbers and
 * read them back, so a round trip restores those fields.
 */
using System;
using CodeStage.AntiCheat.ObscuredTypes;
using Newtonsoft.Json;

/// <summary>
/// JSON through Json.NET. Obscured values are written as the plain numbers they hold.
/// </summary>
public static class JsonDotNetConverter
{
    private static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
    {
        Converters = {new ObscuredIntConverter(), new ObscuredFloatConverter()}
    };

    public static string From(object value)
    {
        return JsonConvert.SerializeObject(value, Settings);
    }

    public static T To<T>(string json)
    {
        return JsonConvert.DeserializeObject<T>(json, Settings);
    }

    private class ObscuredIntConverter : JsonConverter<ObscuredInt>
    {
        public override void WriteJson(JsonWriter writer, ObscuredInt value, JsonSerializer serializer)
        {
            writer.WriteValue((int) value);
        }

        public override ObscuredInt ReadJson(JsonReader reader, Type objectType, ObscuredInt existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Json.NET reads integers as boxed longs, and Convert.ToInt32 narrows them. A null
            // token value gives 0.
            return Convert.ToInt32(reader.Value);
        }
    }

    private class ObscuredFloatConverter : JsonConverter<ObscuredFloat>
    {
        public override void WriteJson(JsonWriter writer, ObscuredFloat value, JsonSerializer serializer)
        {
            writer.WriteValue((float) value);
        }

        public override ObscuredFloat ReadJson(JsonReader reader, Type objectType, ObscuredFloat existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            // Convert.ToSingle narrows the double or long Json.NET reads, e.g. 2.5 stays 2.5 and 3
            // becomes 3f.
            return Convert.ToSingle(reader.Value);
        }
    }
}
