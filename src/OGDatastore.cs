using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using UnityEngine;

/// <summary>
/// Keeps one model of each type, loaded from persistentDataPath/TypeName.xml or made new.
/// </summary>
public class OGDatastore
{
    readonly Dictionary<Type, object> m_models = new Dictionary<Type, object>();

    public T GetModel<T>() where T : new()
    {
        if (!m_models.ContainsKey(typeof(T)))
        {
            m_models[typeof(T)] = File.Exists(ModelPath<T>()) ? LoadModel<T>() : new T();
        }
        return (T)m_models[typeof(T)];
    }

    public void SaveModelToDisk<T>() where T : new()
    {
        File.WriteAllText(ModelPath<T>(), OGTechUtil.ConvertObjectToXmlString(GetModel<T>()));
    }

    public void _PrintModelFromCache<T>() where T : new()
    {
        Debug.Log(OGTechUtil.ConvertObjectToXmlString(GetModel<T>()));
    }

    static T LoadModel<T>() where T : new()
    {
        var model = (T)new XmlSerializer(typeof(T)).Deserialize(new StringReader(File.ReadAllText(ModelPath<T>())));

        // XmlSerializer adds the loaded items to a list that the constructor already filled, so those
        // first items are taken off again.
        var fresh = new T();
        foreach (var field in typeof(T).GetFields())
        {
            if (field.GetValue(fresh) is IList filled && field.GetValue(model) is IList loaded)
            {
                for (int i = 0; i < filled.Count; i++)
                {
                    loaded.RemoveAt(0);
                }
            }
        }
        return model;
    }

    static string ModelPath<T>()
    {
        return Path.Combine(Application.persistentDataPath, typeof(T).Name + ".xml");
    }
}
