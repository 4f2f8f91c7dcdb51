using System;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using Windows.Data.Json;

namespace Com.ZalnoVel.Common.Util
{
    public static class JsonUtils
    {
        /// <summary>
        /// The value under key, or null when obj is null or has no such key.
        /// </summary>
        public static IJsonValue GetJsonValue(JsonObject obj, string key)
        {
            IJsonValue value = null;
            if (obj != null)
            {
                obj.TryGetValue(key, out value);
            }
            return value;
        }

        /// <summary>
        /// A string as it is, null for JSON null, any other value as its JSON text.
        /// </summary>
        public static string JsonToString(IJsonValue value)
        {
            switch (value.ValueType)
            {
                case JsonValueType.String:
                    return value.GetString();
                case JsonValueType.Null:
                    return null;
                default:
                    return value.Stringify();
            }
        }

        /// <summary>
        /// Sets each writable property of instance whose name matches a key of obj, ignoring case.
        /// </summary>
        public static void CopyTo(JsonObject obj, object instance)
        {
            if (obj == null)
            {
                return;
            }
            foreach (PropertyInfo property in instance.GetType().GetProperties(BindingFlags.Public | BindingFlags.Instance))
            {
                if (property.GetSetMethod() == null || property.GetIndexParameters().Length > 0)
                {
                    continue;
                }
                foreach (var item in obj)
                {
                    if (string.Equals(item.Key, property.Name, StringComparison.OrdinalIgnoreCase))
                    {
                        property.SetValue(instance, ConvertValue(item.Value, property.PropertyType));
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// The array under key, each item converted to T, or copied into a new T when it is an object.
        /// </summary>
        public static ICollection<T> ToArray<T>(JsonObject obj, string key)
        {
            IJsonValue value = GetJsonValue(obj, key);
            if (value == null || value.ValueType != JsonValueType.Array)
            {
                return null;
            }
            var list = new List<T>();
            foreach (IJsonValue item in value.GetArray())
            {
                list.Add((T)ConvertValue(item, typeof(T)));
            }
            return list;
        }

        private static object ConvertValue(IJsonValue value, Type type)
        {
            if (value.ValueType == JsonValueType.Object && type != typeof(string))
            {
                object instance = Activator.CreateInstance(type);
                CopyTo(value.GetObject(), instance);
                return instance;
            }
            string text = JsonToString(value);
            if (text == null)
            {
                return type.IsValueType ? Activator.CreateInstance(type) : null;
            }
            Type target = Nullable.GetUnderlyingType(type) ?? type;
            return Convert.ChangeType(text, target, CultureInfo.InvariantCulture);
        }
    }
}
