/*
 * Wraps a string-keyed dictionary of loosely typed values. Its setters store each value exactly as
 * given, and its typed readers convert on read. QueryInt and QueryBoolean both route through
 * QueryLong, so a number saved as 3, 3.0 or "3" reads back the same way. The nested Converter
 * gives it its JSON form. Writing emits one object with each value serialized in turn. Reading
 * rebuilds objects as DData and arrays as List<object>, so loaded data holds long, double, string,
 * bool, null, DData and lists, while data built in code holds whatever was Set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace ETModel
{
    /// <summary>
    /// 字符串键的数据包：消息参数、回包和存档数据都用它。数字和字符串按读取方式互相转换
    /// </summary>
    [JsonConverter(typeof(Converter))]
    public class DData : IEnumerable<KeyValuePair<string, object>>
    {
        /// <summary>
        /// Keys use the default ordinal comparison, so "Id" and "id" are different entries.
        /// </summary>
        private readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public DData()
        {
        }

        /// <summary>
        /// Arguments are read as key, value pairs. A trailing odd argument is ignored: new
        /// DData("a", 1, "b") holds only "a". A repeated key keeps its last value, and a non-string
        /// key throws InvalidCastException.
        /// </summary>
        public DData(params object[] keyValues)
        {
            for (int i = 0; i + 1 < keyValues.Length; i += 2)
            {
                this.Set((string)keyValues[i], keyValues[i + 1]);
            }
        }

        public int Count => this.values.Count;

        public bool Contains(string key)
        {
            return this.values.ContainsKey(key);
        }

        public T Query<T>(string key)
        {
            // Query does no conversion. A long stored under the key and read as Query<int> gives
            // 0, just as a missing key does.
            return this.values.TryGetValue(key, out object value) && value is T t ? t : default;
        }

        public string QueryString(string key, string defaultValue = null)
        {
            if (!this.values.TryGetValue(key, out object value) || value == null)
            {
                return defaultValue;
            }
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public int QueryInt(string key, int defaultValue = 0)
        {
            // The cast keeps only the low 32 bits, so a stored 4294967297 reads as 1.
            return (int)this.QueryLong(key, defaultValue);
        }

        public long QueryLong(string key, long defaultValue = 0)
        {
            if (!this.values.TryGetValue(key, out object value) || value == null)
            {
                return defaultValue;
            }
            // Null or missing values give defaultValue. A double truncates toward zero, so 2.9
            // gives 2 and -2.9 gives -2. A string is tried as an integer, then as a float ("2.5"
            // gives 2), and otherwise gives defaultValue. Any other type goes to Convert.ToInt64,
            // which throws for values that are not IConvertible, such as a DData.
            switch (value)
            {
                case Fix64 fix:
                    return fix.int_value;
                case bool b:
                    return b ? 1 : 0;
                case double number:
                    return (long)number;
                case string s:
                    return long.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out long l) ? l
                            : double.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out double d) ? (long)d : defaultValue;
                default:
                    return Convert.ToInt64(value, CultureInfo.InvariantCulture);
            }
        }

        public bool QueryBoolean(string key, bool defaultValue = false)
        {
            if (!this.values.TryGetValue(key, out object value) || value == null)
            {
                return defaultValue;
            }
            switch (value)
            {
                case bool b:
                    return b;
                case string s:
                    // bool.TryParse accepts "true" or "False" in any case. Other strings fall back
                    // to QueryLong without this method's defaultValue, so "abc" reads as false
                    // even when defaultValue is true.
                    return bool.TryParse(s, out bool r) ? r : this.QueryLong(key) != 0;
                default:
                    return this.QueryLong(key) != 0;
            }
        }

        public Fix64 QueryFix64(string key)
        {
            // Only a missing key gives zero. A present value, even null, is handed to Fix64.Parse.
            return this.values.TryGetValue(key, out object value) ? Fix64.Parse(value) : Fix64.zero;
        }

        public DData QueryData(string key)
        {
            return this.Query<DData>(key);
        }

        public List<string> QueryStringList(string key)
        {
            // Strings are excluded even though they are IEnumerable, so "abc" gives null rather
            // than a list of chars. A null item becomes an empty string through Convert.ToString.
            if (!this.values.TryGetValue(key, out object value) || !(value is IEnumerable list) || value is string)
            {
                return null;
            }
            List<string> result = new List<string>();
            foreach (object item in list)
            {
                result.Add(Convert.ToString(item, CultureInfo.InvariantCulture));
            }
            return result;
        }

        public void Set(string key, object value)
        {
            this.values[key] = value;
        }

        /// <summary>
        /// Add overwrites just like Set, instead of throwing on a duplicate as Dictionary.Add does.
        /// Together with IEnumerable it lets collection initializers such as new DData { { "id", 1
        /// } } compile.
        /// </summary>
        public void Add(string key, object value)
        {
            this.values[key] = value;
        }

        public void SetData(string key, DData value)
        {
            this.values[key] = value;
        }

        public void SetInt(string key, int value)
        {
            this.values[key] = value;
        }

        public void SetLong(string key, long value)
        {
            this.values[key] = value;
        }

        public void SetBoolean(string key, bool value)
        {
            this.values[key] = value;
        }

        public void SetFix64(string key, Fix64 value)
        {
            this.values[key] = value;
        }

        /// <summary>
        /// The old value goes through QueryInt, so a stored "3" plus 2 is saved back as the int 5.
        /// </summary>
        public void AddInt(string key, int value)
        {
            this.SetInt(key, this.QueryInt(key) + value);
        }

        public void AddFix64(string key, Fix64 value)
        {
            this.SetFix64(key, this.QueryFix64(key) + value);
        }

        /// <summary>
        /// Enumeration follows dictionary order, which is not sorted. The JSON output takes the
        /// same order.
        /// </summary>
        public IEnumerator<KeyValuePair<string, object>> GetEnumerator()
        {
            return this.values.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return this.GetEnumerator();
        }

        public override string ToString()
        {
            // This goes through Converter, so the text matches the save format.
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// 存档读写：嵌套的对象读回为DData，数组读回为List
        /// </summary>
        private class Converter : JsonConverter
        {
            public override bool CanConvert(Type objectType)
            {
                // IsAssignableFrom lets subclasses of DData use this converter too.
                return typeof(DData).IsAssignableFrom(objectType);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                foreach (KeyValuePair<string, object> pair in (DData)value)
                {
                    writer.WritePropertyName(pair.Key);
                    // Each value is serialized with the same serializer, so nested DData values
                    // pass through WriteJson again.
                    serializer.Serialize(writer, pair.Value);
                }
                writer.WriteEndObject();
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                JToken token = JToken.Load(reader);
                // A JSON null gives null, not an empty DData.
                return token.Type == JTokenType.Null ? null : FromToken(token, objectType);
            }

            private static object FromToken(JToken token, Type objectType)
            {
                switch (token)
                {
                    case JObject obj:
                        // Only the outermost object takes the requested type, which needs a public
                        // parameterless constructor. Nested objects are always plain DData.
                        DData data = (DData)Activator.CreateInstance(objectType);
                        foreach (JProperty property in obj.Properties())
                        {
                            data.Set(property.Name, FromToken(property.Value, typeof(DData)));
                        }
                        return data;
                    case JArray array:
                        List<object> list = new List<object>();
                        foreach (JToken item in array)
                        {
                            list.Add(FromToken(item, typeof(DData)));
                        }
                        return list;
                    default:
                        // Scalars keep Json.NET's raw value: integers come back as long and
                        // decimals as double. This is why QueryLong handles double and why
                        // Query<int> misses loaded numbers.
                        return ((JValue)token).Value;
                }
            }
        }
    }
}
