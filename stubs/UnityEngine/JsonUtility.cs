// Stand-in for UnityEngine.JsonUtility, on Newtonsoft.Json: Unity's field rules (see
// Serialization.cs; no properties, delegates or dictionaries), enums as numbers, a null string
// written as "", a null list or array as [], a null serializable object as a default one; lists
// are replaced, not appended to, by FromJsonOverwrite. A UnityEngine.Object field is written as
// {"instanceID":n}; read from a string it is the Resources path of the object (Resources.Load),
// and a ScriptableObject may also be written inline as a JSON object.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityContractResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            Converters = { new ObjectReferenceConverter() }
        };

        /// <summary>
        /// Because the reference converter claims every UnityEngine.Object type, a MonoBehaviour or
        /// ScriptableObject passed here comes out as {"instanceID":n}, whereas Unity writes its
        /// serialized fields.
        /// </summary>
        public static string ToJson(object obj) => obj == null ? "" : JsonConvert.SerializeObject(obj, settings);

        /// <summary>
        /// For a UnityEngine.Object type T the reference converter also reads the root: a JSON
        /// object gives a new, filled ScriptableObject and anything else gives null, where Unity
        /// throws an ArgumentException for any UnityEngine.Object type.
        /// </summary>
        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);

        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, settings);

        sealed class UnityContractResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var list = new List<MemberInfo>();
                foreach (FieldInfo f in Serialization.Fields(objectType))
                    if (!(typeof(Object).IsAssignableFrom(f.DeclaringType) && f.DeclaringType.Assembly == typeof(Object).Assembly))
                        list.Add(f);
                return list;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                p.ValueProvider = new FieldProvider((FieldInfo)member);
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                JsonObjectContract c = base.CreateObjectContract(objectType);
                if (!typeof(Object).IsAssignableFrom(objectType)) c.DefaultCreator = () => Serialization.Create(objectType);
                return c;
            }
        }

        sealed class FieldProvider : IValueProvider
        {
            readonly FieldInfo field;

            public FieldProvider(FieldInfo field)
            {
                this.field = field;
            }

            public object GetValue(object target) => field.GetValue(target) ?? Serialization.DefaultFor(field.FieldType, 0);
            public void SetValue(object target, object value) => field.SetValue(target, value);
        }

        sealed class ObjectReferenceConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => typeof(Object).IsAssignableFrom(objectType);

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                writer.WriteStartObject();
                writer.WritePropertyName("instanceID");
                writer.WriteValue(value is Object o && o ? o.GetInstanceID() : 0);
                writer.WriteEndObject();
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.String)
                    return (string)reader.Value == "" ? null : Resources.Load((string)reader.Value, objectType);
                if (reader.TokenType == JsonToken.StartObject && typeof(ScriptableObject).IsAssignableFrom(objectType))
                {
                    ScriptableObject so = ScriptableObject.CreateInstance(objectType);
                    serializer.Populate(reader, so);
                    return so;
                }
                reader.Skip();
                return null;
            }
        }
    }
}
