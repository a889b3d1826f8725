// Stand-in for the JsonApiSerializer package, which is not served here: Newtonsoft settings that
// write an object as a JSON:API document, {"data":{"type","id","attributes"}}, and read it back.
using System;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace JsonApiSerializer
{
    public class JsonApiSerializerSettings : JsonSerializerSettings
    {
        public JsonApiSerializerSettings()
        {
            ContractResolver = new CamelCasePropertyNamesContractResolver();
            Converters.Add(new DocumentConverter());
        }

        /// <summary>
        /// Handles the document's root only; the resource's attributes are plain JSON.
        /// </summary>
        private class DocumentConverter : JsonConverter
        {
            private static readonly JsonSerializer Attributes = JsonSerializer.Create(new JsonSerializerSettings
            {
                ContractResolver = new CamelCasePropertyNamesContractResolver()
            });

            /// <summary>
            /// Takes every type, collections too, but a collection cannot be written here as a data
            /// array of resources, unlike JsonApiSerializer, which writes one.
            /// </summary>
            public override bool CanConvert(Type objectType) => true;

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                var resource = JToken.Load(reader)["data"];
                var attributes = (JObject)resource["attributes"] ?? new JObject();
                if (resource["id"] != null)
                {
                    attributes["id"] = resource["id"];
                }

                return attributes.ToObject(objectType, Attributes);
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                var attributes = JObject.FromObject(value, Attributes);
                var id = attributes["id"];
                attributes.Remove("id");
                var resource = new JObject { ["type"] = value.GetType().Name, ["attributes"] = attributes };
                if (id != null)
                {
                    resource["id"] = id.ToString();
                }

                new JObject { ["data"] = resource }.WriteTo(writer);
            }
        }
    }
}
