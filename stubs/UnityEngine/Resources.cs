// Stand-in for the Unity engine's Resources, TextAsset and JsonUtility. Resources are read from the
// output's Resources/ folder: a .json/.txt file is a TextAsset; a .prefab file is a GameObject asset
// whose children are named by its lines (lines starting with # are comments).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public class TextAsset : Object
    {
        public string text { get; internal set; }
        public override string ToString() => text;
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
            foreach (var extension in new[] { ".json", ".txt" })
                if (File.Exists(file + extension)) return new TextAsset { name = Path.GetFileName(path), text = File.ReadAllText(file + extension) };
            if (!File.Exists(file + ".prefab")) return null;
            var asset = new GameObject(Path.GetFileName(path), false);
            foreach (var line in File.ReadAllLines(file + ".prefab").Where(l => l.Trim() != "" && !l.StartsWith("#")))
                new GameObject(line.Trim(), false).transform.SetParent(asset.transform);
            return asset;
        }

        public static T Load<T>(string path) where T : Object => Load(path) as T;
    }

    /// <summary>Handed on to Newtonsoft.Json with JsonUtility's rules: public fields only, [NonSerialized]
    /// and DateTime fields left out, non-public parameterless constructors allowed.</summary>
    public static class JsonUtility
    {
        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsOnly(),
            ConstructorHandling = ConstructorHandling.AllowNonPublicDefaultConstructor,
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        };

        public static string ToJson(object obj, bool prettyPrint = false) =>
            JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);

        public static T FromJson<T>(string json) => JsonConvert.DeserializeObject<T>(json, settings);

        class FieldsOnly : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType) =>
                objectType.GetFields(BindingFlags.Instance | BindingFlags.Public)
                    .Where(f => !f.IsDefined(typeof(NonSerializedAttribute)) && f.FieldType != typeof(DateTime)).ToList<MemberInfo>();
        }
    }
}
