/*
 * Holds a keyword table: a JSON object whose member names are keys and whose values carry a "key"
 * title and a "des" description. It loads from local storage at construction or from the server
 * through Refresh. isLoaded becomes true only after Init has built the dictionary.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using LitJson;

public class SkillKeywordDatabase : Singleton<SkillKeywordDatabase>
{
    private const string KeywordDatabaseKey = "\\Keywords";
    public bool isLoaded { get; protected set; }
    private JsonData jsonKeywords;
    private Dictionary<string, Keyword> dictKeywords = new Dictionary<string, Keyword>();

    public SkillKeywordDatabase() {
        if (DataBaseStorage.HasKey(KeywordDatabaseKey)) {
            string buf = DataBaseStorage.GetString(KeywordDatabaseKey);
            jsonKeywords = JsonMapper.ToObject(buf);
            if (jsonKeywords.IsObject && jsonKeywords.Count > 0) {
                Init();
            }
        }
    }

    public void Refresh(Action<GameServer.Response> callback)
    {
        // Cleared before the request; on failure isLoaded stays false but the old dictionary is
        // kept.
        isLoaded = false;
        jsonKeywords = null;
        GameServer.Instance.RequestNoFilter("skillkey.php?do=Default", null, res => {
            if (!res.Success) {
                // Invoked without a null check on both failure and success, so the callback must
                // not be null.
                callback.Invoke(res);
                return;
            }
            jsonKeywords = res.Data;
            Init();
            // Saved after Init has parsed the data, with no check on its size.
            DataBaseStorage.SetString(KeywordDatabaseKey, jsonKeywords.ToJson());
            callback.Invoke(res);
        });
    }

    private void Init() {
        dictKeywords.Clear();
        // Casting JsonData to IDictionary enumerates the object's members, whose values are
        // JsonData.
        foreach (DictionaryEntry entry in (IDictionary)jsonKeywords) {
            Keyword keyword = new Keyword();
            keyword.key = entry.Key as string;
            JsonData obj = entry.Value as JsonData;
            keyword.title = obj["key"].ToString();
            keyword.desc = obj["des"].ToString();
            dictKeywords.Add(keyword.key, keyword);
        }
        isLoaded = true;
    }

    public Keyword GetKeyword(string key)
    {
        Keyword k = null;
        // A null key makes TryGetValue throw ArgumentNullException; an unknown key returns null.
        if (dictKeywords.TryGetValue(key, out k)) {
            return k;
        }
        return null;
    }

    public class Keyword
    {
        public string key;
        public string title;
        public string desc;
    }
}
