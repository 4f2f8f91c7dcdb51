// Stand-in for the Windows Runtime's Windows.Data.Json, which exists only on Windows.
// Parsing is handed to System.Text.Json.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace Windows.Data.Json
{
    public enum JsonValueType
    {
        Null,
        Boolean,
        Number,
        String,
        Array,
        Object
    }

    public interface IJsonValue
    {
        JsonValueType ValueType { get; }

        string Stringify();

        string GetString();

        double GetNumber();

        JsonArray GetArray();

        JsonObject GetObject();
    }

    public sealed class JsonValue : IJsonValue
    {
        private readonly JsonElement element;

        internal JsonValue(JsonElement element)
        {
            this.element = element;
        }

        public JsonValueType ValueType
        {
            get
            {
                switch (element.ValueKind)
                {
                    case JsonValueKind.Object: return JsonValueType.Object;
                    case JsonValueKind.Array: return JsonValueType.Array;
                    case JsonValueKind.String: return JsonValueType.String;
                    case JsonValueKind.Number: return JsonValueType.Number;
                    case JsonValueKind.True:
                    case JsonValueKind.False: return JsonValueType.Boolean;
                    default: return JsonValueType.Null;
                }
            }
        }

        /// <summary>
        /// Gives the value's text as it appeared in the input, whitespace included. The Windows
        /// class writes the value out anew.
        /// </summary>
        public string Stringify()
        {
            return element.GetRawText();
        }

        public string GetString()
        {
            return element.GetString();
        }

        public double GetNumber()
        {
            return element.GetDouble();
        }

        public JsonArray GetArray()
        {
            var array = new JsonArray();
            foreach (JsonElement item in element.EnumerateArray())
            {
                array.Add(new JsonValue(item));
            }
            return array;
        }

        public JsonObject GetObject()
        {
            return new JsonObject(element);
        }
    }

    public sealed class JsonArray : List<IJsonValue>
    {
    }

    public sealed class JsonObject : Dictionary<string, IJsonValue>
    {
        /// <summary>
        /// Objects come only from parsed JSON here. The Windows class also has a public constructor
        /// for an empty object.
        /// </summary>
        internal JsonObject(JsonElement element)
        {
            foreach (JsonProperty property in element.EnumerateObject())
            {
                this[property.Name] = new JsonValue(property.Value);
            }
        }

        /// <summary>
        /// Throws KeyNotFoundException when there is no such name, as on Windows.
        /// </summary>
        public IJsonValue GetValue(string name)
        {
            return this[name];
        }

        public static JsonObject Parse(string input)
        {
            JsonElement root = JsonSerializer.Deserialize<JsonElement>(input);
            if (root.ValueKind != JsonValueKind.Object)
            {
                throw new FormatException("The JSON text is not an object.");
            }
            return new JsonObject(root);
        }

        public static bool TryParse(string input, out JsonObject result)
        {
            try
            {
                result = Parse(input);
                return true;
            }
            catch (Exception)
            {
                result = null;
                return false;
            }
        }
    }
}
