// Stands in for System.Json (JsonValue, JsonObject, JsonArray, JsonPrimitive), which the package registry
// does not serve for this framework. Parsing and writing hand on to Newtonsoft.Json.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace System.Json
{
    public abstract class JsonValue : IEnumerable
    {
        internal abstract JToken Token { get; }

        public virtual int Count => throw new InvalidOperationException();

        public virtual JsonValue this[string key]
        {
            get => throw new InvalidOperationException();
        }

        /// <summary>
        /// Newtonsoft reads ISO-8601 date strings as dates by default, so such a value can convert
        /// back to a differently formatted string, whereas System.Json keeps the text as written.
        /// </summary>
        public static JsonValue Parse(string jsonString) => From(JToken.Parse(jsonString));

        public static JsonValue Load(Stream stream) => Parse(new StreamReader(stream).ReadToEnd());

        /// <summary>JSON null becomes a null JsonValue, as in System.Json.</summary>
        internal static JsonValue From(JToken token)
        {
            switch (token.Type)
            {
                case JTokenType.Null:
                case JTokenType.Undefined: return null;
                case JTokenType.Object: return new JsonObject((JObject)token);
                case JTokenType.Array: return new JsonArray((JArray)token);
                default: return new JsonPrimitive((JValue)token);
            }
        }

        /// <summary>The JSON text: string values are quoted.</summary>
        public override string ToString() => Token.ToString(Newtonsoft.Json.Formatting.None);

        IEnumerator IEnumerable.GetEnumerator() => throw new InvalidOperationException();

        static object ValueOf(JsonValue value)
        {
            if (value == null) throw new ArgumentNullException(nameof(value));
            if (!(value is JsonPrimitive primitive)) throw new InvalidCastException();
            return primitive.Value;
        }

        public static implicit operator string(JsonValue value) =>
            value == null ? null : Convert.ToString(ValueOf(value), CultureInfo.InvariantCulture);
        public static implicit operator int(JsonValue value) => Convert.ToInt32(ValueOf(value), CultureInfo.InvariantCulture);
        public static implicit operator long(JsonValue value) => Convert.ToInt64(ValueOf(value), CultureInfo.InvariantCulture);
        public static implicit operator double(JsonValue value) => Convert.ToDouble(ValueOf(value), CultureInfo.InvariantCulture);
        public static implicit operator bool(JsonValue value) => Convert.ToBoolean(ValueOf(value), CultureInfo.InvariantCulture);

        /// <summary>
        /// Only string and bool convert to JsonValue here, whereas System.Json also converts
        /// numbers and other types.
        /// </summary>
        public static implicit operator JsonValue(string value) => value == null ? null : new JsonPrimitive(new JValue(value));
        public static implicit operator JsonValue(bool value) => new JsonPrimitive(new JValue(value));
    }

    public class JsonPrimitive : JsonValue
    {
        readonly JValue token;

        internal JsonPrimitive(JValue token) { this.token = token; }

        internal override JToken Token => token;

        public object Value => token.Value;
    }

    public class JsonObject : JsonValue, IEnumerable<KeyValuePair<string, JsonValue>>
    {
        readonly JObject token;

        internal JsonObject(JObject token) { this.token = token; }

        internal override JToken Token => token;

        public override int Count => token.Count;

        /// <summary>A missing key throws KeyNotFoundException.</summary>
        public override JsonValue this[string key]
        {
            get
            {
                if (!token.TryGetValue(key, out JToken value)) throw new KeyNotFoundException("The given key '" + key + "' was not present in the dictionary.");
                return From(value);
            }
        }

        public bool ContainsKey(string key) => token.ContainsKey(key);

        public IEnumerator<KeyValuePair<string, JsonValue>> GetEnumerator() =>
            token.Properties().Select(p => new KeyValuePair<string, JsonValue>(p.Name, From(p.Value))).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    /// <summary>
    /// This class has no int indexer, Add or Remove, whereas System.Json's JsonArray is a full
    /// list.
    /// </summary>
    public class JsonArray : JsonValue, IEnumerable<JsonValue>
    {
        readonly JArray token;

        internal JsonArray(JArray token) { this.token = token; }

        internal override JToken Token => token;

        public override int Count => token.Count;

        public IEnumerator<JsonValue> GetEnumerator() => token.Select(From).GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
