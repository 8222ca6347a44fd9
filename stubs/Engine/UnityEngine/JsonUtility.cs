// Stand-in for Unity's UnityEngine.JsonUtility (engine not available here): hands on to Newtonsoft.Json with
// Unity's rules: public or [SerializeField] fields of [Serializable] types, never properties.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings plain = Settings(false);
        static readonly JsonSerializerSettings assets = Settings(true);

        static JsonSerializerSettings Settings(bool assetRefs) => new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldsResolver(assetRefs),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            MissingMemberHandling = MissingMemberHandling.Ignore,
            NullValueHandling = NullValueHandling.Include,
        };

        public static T FromJson<T>(string json) => (T)FromJson(json, typeof(T));
        public static object FromJson(string json, Type type)
        {
            if (typeof(Object).IsAssignableFrom(type))
                throw new ArgumentException("Cannot deserialize JSON to new instances of type '" + type.Name + ".'");
            if (string.IsNullOrEmpty(json)) return null;
            return JsonConvert.DeserializeObject(json, type, plain);
        }
        public static void FromJsonOverwrite(string json, object objectToOverwrite) => JsonConvert.PopulateObject(json, objectToOverwrite, plain);
        public static string ToJson(object obj) => ToJson(obj, false);
        public static string ToJson(object obj, bool prettyPrint) =>
            obj == null ? "" : JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, plain);

        /// <summary>Fills a settings asset from src/Resources: a field that holds an asset takes its Resources path.</summary>
        internal static void FillAsset(string json, object asset) => JsonConvert.PopulateObject(json, asset, assets);

        sealed class UnityFieldsResolver : DefaultContractResolver
        {
            readonly bool assetRefs;
            public UnityFieldsResolver(bool assetRefs) { this.assetRefs = assetRefs; }

            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var members = new List<MemberInfo>();
                for (var t = objectType; t != null && t != typeof(object) && t != typeof(Object) && t != typeof(ScriptableObject) && t != typeof(MonoBehaviour); t = t.BaseType)
                    foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                        if (!f.IsNotSerialized && !f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && !typeof(Delegate).IsAssignableFrom(f.FieldType))
                            members.Add(f);
                return members;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var p = base.CreateProperty(member, memberSerialization);
                p.Readable = p.Writable = true;
                var type = ((FieldInfo)member).FieldType;
                var element = type.IsArray ? type.GetElementType() : type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>) ? type.GetGenericArguments()[0] : type;
                if (typeof(Object).IsAssignableFrom(element))
                {
                    if (assetRefs) p.Converter = new AssetPathConverter();
                    else p.Ignored = true;
                }
                return p;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var c = base.CreateObjectContract(objectType);
                if (c.DefaultCreator == null && !objectType.IsAbstract)
                    c.DefaultCreator = () => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(objectType);
                return c;
            }
        }

        /// <summary>An asset reference in a settings file is written as its Resources path.</summary>
        sealed class AssetPathConverter : JsonConverter
        {
            public override bool CanConvert(Type objectType) => true;
            public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
            {
                if (reader.TokenType == JsonToken.Null) return null;
                if (objectType.IsArray || objectType.IsGenericType)
                {
                    var element = objectType.IsArray ? objectType.GetElementType() : objectType.GetGenericArguments()[0];
                    var paths = serializer.Deserialize<List<string>>(reader) ?? new List<string>();
                    var items = paths.Select(p => p == null ? null : Resources.Load(p, element)).ToList();
                    if (objectType.IsArray) { var arr = Array.CreateInstance(element, items.Count); for (int i = 0; i < items.Count; i++) arr.SetValue(items[i], i); return arr; }
                    var list = (System.Collections.IList)Activator.CreateInstance(objectType);
                    foreach (var i in items) list.Add(i);
                    return list;
                }
                var path = reader.Value as string;
                return string.IsNullOrEmpty(path) ? null : Resources.Load(path, objectType);
            }
            public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) => writer.WriteValue((value as Object)?.name);
        }
    }
}
