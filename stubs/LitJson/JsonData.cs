// Stand-in for LitJson's JsonData: a parsed JSON value (a System.Text.Json element) read by key and by casts.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace LitJson
{
    /// <summary>
    /// Read-only in this stub: unlike LitJson's JsonData, its indexer has no setter, and there are
    /// no implicit conversions from values.
    /// </summary>
    public class JsonData
    {
        private readonly JsonElement _element;

        public JsonData(JsonElement element)
        {
            _element = element;
        }

        // The member of an object; null for a JSON null.
        public JsonData this[string key]
        {
            get
            {
                if (_element.ValueKind != JsonValueKind.Object)
                {
                    throw new InvalidOperationException("JsonData is not an object: " + _element.ValueKind);
                }
                JsonElement value;
                if (!_element.TryGetProperty(key, out value))
                {
                    throw new KeyNotFoundException("JsonData has no member " + key);
                }
                return value.ValueKind == JsonValueKind.Null ? null : new JsonData(value);
            }
        }

        public static explicit operator bool(JsonData data)
        {
            JsonValueKind kind = Kind(data);
            if (kind != JsonValueKind.True && kind != JsonValueKind.False)
            {
                throw new InvalidCastException("JsonData is not a boolean: " + kind);
            }
            return kind == JsonValueKind.True;
        }

        public static explicit operator int(JsonData data)
        {
            int value;
            if (Kind(data) != JsonValueKind.Number || !data._element.TryGetInt32(out value))
            {
                throw new InvalidCastException("JsonData is not an int: " + Kind(data));
            }
            return value;
        }

        public static explicit operator string(JsonData data)
        {
            if (data == null)
            {
                return null;
            }
            if (data._element.ValueKind != JsonValueKind.String)
            {
                throw new InvalidCastException("JsonData is not a string: " + data._element.ValueKind);
            }
            return data._element.GetString();
        }

        private static JsonValueKind Kind(JsonData data)
        {
            return data == null ? JsonValueKind.Null : data._element.ValueKind;
        }
    }
}
