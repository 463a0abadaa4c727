/*
 * Static helpers that convert between MiniJSON dictionaries, JsonUtility text and ScriptableObject
 * entities, and that format table names and date strings; convertJsonListToEntityList passes each
 * element through convertJsonDictToEntity.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

using BR.PlayerPrefsManagement;
using BR.MiniJSON;
using BR;

public class ConvertData {
    public ConvertData() {
    }
    //Jsonリスト => Jsonテキスト.
    public static string convertEntityListToJsonList<T>(List<T> iEntityList) {
        // A null or empty list returns null, not "[]".
        if (iEntityList == null || iEntityList.Count == 0) {
            return null;
        }

        // Each item is serialized on its own and the results are joined by commas, so two entities
        // give "[{...},{...}]".
        string result = "[";
        for (int i = 0; i < iEntityList.Count; ++i) {
            string json = JsonUtility.ToJson(iEntityList[i]);
            result += json;
            if (i != iEntityList.Count - 1) {
                result += ",";
            }
        }
        result += "]";

        return result;
    }
    //Jsonリスト => Entityリスト.
    public static List<T> convertJsonListToEntityList<T>(IList iJsonList) where T : ScriptableObject {
        if (iJsonList == null || iJsonList.Count == 0) {
            return null;
        }

		List<T> entityList = new List<T> ();
        for (int i = 0; i < iJsonList.Count; ++i) {
            // An element that is not an IDictionary reaches convertJsonDictToEntity as null
            // because of the as cast.
            T entity = convertJsonDictToEntity<T> (iJsonList [i] as IDictionary);
            entityList.Add(entity);
        }

        return entityList;
    }
    public static T convertJsonDictToEntity<T>(IDictionary iJsonDict) where T : ScriptableObject{
        // JsonUtility cannot create ScriptableObject types through FromJson, so the dictionary is
        // turned back into text and written over a fresh instance; keys that match no serialized
        // field are ignored.
        string json = Json.Serialize(iJsonDict);
        T entity = ScriptableObject.CreateInstance<T>();
        JsonUtility.FromJsonOverwrite(json, entity);

        return entity;
    }

    public static string convertTableToClass(string iTableName) {
        // The name must be non-empty and must not end in '_'. For example, "m_ads_incentives"
        // becomes "M_Ads_Incentives", loses its last character, gains "VEntity" and drops its
        // underscores, giving "MAdsIncentiveVEntity".
        char[] charArray = iTableName.ToCharArray();
        for (int i = 0; i < charArray.Length; ++i) {
            if (i == 0) {
                charArray[i] = char.ToUpper(charArray[i]);
            }
            if (charArray[i].Equals('_')) {
                charArray[i + 1] = char.ToUpper(charArray[i + 1]);
            }
        }

        string convertedClassName = new string(charArray);
        convertedClassName = convertedClassName.Remove(convertedClassName.Length - 1);
        convertedClassName += "VEntity";

        return convertedClassName.Replace("_", string.Empty);
    }

    public static string formatDateTime(string iDate) {
        // Parse uses the current culture and throws on text it cannot read; the output uses a
        // four-digit year and a 24-hour clock.
        DateTime date = DateTime.Parse(iDate);
        return date.ToString("yyyy-MM-dd HH:mm:ss");
    }
}
