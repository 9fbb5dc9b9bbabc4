#if !NETFX_CORE
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System.Linq;
using UnityEngine;

namespace JsonDotNet.Extras.CustomConverters {
    public class Vector2Converter : JsonConverter {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) {
            var jsonObject = JToken.FromObject(value);
            if (jsonObject.Type != JTokenType.Object) {
                jsonObject.WriteTo(writer);
            } else {
                var o = (JObject) jsonObject;
                var keys = o.Properties()
                    .Where(p => p.Name == "x" || p.Name == "y")
                    .Select(p => p.Name).ToList();
                o.AddFirst(new JProperty("Keys", new JArray(keys)));
                o.WriteTo(writer);
            }
        }

        //Because CanRead is false, the type will skip this converter
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) {
            throw new NotImplementedException("Unnecessary because CanRead is false. The type will skip the converter.");
        }

        public override bool CanRead {
            get { return false; }
        }

        public override bool CanConvert(Type objectType) {
            return objectType == typeof (Vector2);
        }
    }
}
#endif
