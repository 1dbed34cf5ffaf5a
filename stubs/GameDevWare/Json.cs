// Stand-in for GameDevWare.Serialization (Json Serializer for Unity): hands the work to Newtonsoft.Json.
using System;
using System.Collections;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;

namespace GameDevWare.Serialization
{
    public enum SerializationOptions
    {
        None = 0,
        SuppressTypeInformation = 1
    }

    /// <summary>
    /// Public fields and properties (private setters included); an abstract or interface-typed value carries "_type".
    /// </summary>
    public static class Json
    {
        private static readonly JsonSerializerSettings Typed = Settings(true);
        private static readonly JsonSerializerSettings Untyped = Settings(false);

        public static string SerializeToString(object value, SerializationOptions options)
        {
            return JsonConvert.SerializeObject(value, Pick(options));
        }

        public static T Deserialize<T>(string json, SerializationOptions options = SerializationOptions.None)
        {
            return JsonConvert.DeserializeObject<T>(json, Pick(options));
        }

        private static JsonSerializerSettings Pick(SerializationOptions options)
        {
            return (options & SerializationOptions.SuppressTypeInformation) != 0 ? Untyped : Typed;
        }

        private static JsonSerializerSettings Settings(bool writeType)
        {
            return new JsonSerializerSettings { ContractResolver = new Resolver(new TypeConverter(writeType)) };
        }

        private class Resolver : DefaultContractResolver
        {
            private readonly TypeConverter _converter;

            public Resolver(TypeConverter converter)
            {
                _converter = converter;
            }

            protected override JsonContract CreateContract(Type objectType)
            {
                var contract = base.CreateContract(objectType);
                if (contract is JsonArrayContract list && IsAbstract(list.CollectionItemType)
                    || contract is JsonDictionaryContract map && IsAbstract(map.DictionaryValueType))
                {
                    ((JsonContainerContract)contract).ItemConverter = _converter;
                }
                return contract;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                var setter = member is PropertyInfo info ? info.SetMethod : null;
                property.Writable |= setter != null;
                property.Ignored |= member is PropertyInfo && setter == null || typeof(UnityEngine.Object).IsAssignableFrom(property.PropertyType);
                if (IsAbstract(property.PropertyType))
                {
                    property.Converter = _converter;
                }
                return property;
            }

            private static bool IsAbstract(Type type)
            {
                return type != null && (type.IsAbstract || type.IsInterface) && !typeof(IEnumerable).IsAssignableFrom(type);
            }
        }

        private class TypeConverter : JsonConverter
        {
            private readonly bool _writeType;

            public TypeConverter(bool writeType)
            {
                _writeType = writeType;
            }

            public override bool CanWrite => _writeType;

            public override bool CanConvert(Type objectType)
            {
                return true;
            }

            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
            {
                var obj = JObject.FromObject(value, serializer);
                obj.AddFirst(new JProperty("_type", value.GetType().FullName));
                obj.WriteTo(writer);
            }

            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null)
                {
                    return null;
                }
                var obj = JObject.Load(reader);
                var name = (string)obj["_type"] ?? throw new JsonSerializationException("No _type for " + objectType);
                var type = AppDomain.CurrentDomain.GetAssemblies().Select(a => a.GetType(name)).FirstOrDefault(t => t != null)
                    ?? throw new JsonSerializationException("Unknown _type " + name);
                return obj.ToObject(type, serializer);
            }
        }
    }
}
