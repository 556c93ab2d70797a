/*
 * Holds the sensitive words for the current language, grouped by first character so a scan
 * compares only the words that can start at each position. Filter masks matches with asterisks,
 * and GetSensitiveString reports the first match.
 */
using System.Collections.Generic;
using LitJson;

public class SensitiveTable
{
	protected JsonData m_objLanguageTable;
	protected Dictionary<char, List<string>> m_dictSensitives = new Dictionary<char, List<string>>();

	public void LoadStrings()
	{
		var file = GameClient.Instance.m_strLanguage + "/sensitive_" + GameClient.Instance.m_strLanguage;
		ResourceSystem.LoadAsync("Localization/" + file, delegate(UnityEngine.Object asset)
		{
			var textAsset = asset as UnityEngine.TextAsset;
			JsonData jd = JsonMapper.ToObject(textAsset.text);
			JsonData temp = jd["sensitive"];
			// Cleared inside the callback, so the old words stay in use until the new asset
			// arrives.
			m_dictSensitives.Clear();
			for (int i = 0; i < temp.Count; i++)
			{
				var str = temp[i].ToString();
				if (string.IsNullOrEmpty(str))
					continue;
				List<string> list = null;
				if (!m_dictSensitives.TryGetValue(str[0], out list))
				{
					list = new List<string>();
					m_dictSensitives[str[0]] = list;
				}
				list.Add(str);
			}
			UnityEngine.Resources.UnloadAsset(textAsset);
		});
	}

	/// <summary>
	/// For example, with the word bc, abc becomes a**. Each match replaces every occurrence of that
	/// word in the whole string, not only the one found. When skipHtmlMark is true, characters
	/// after a &lt; up to the next &gt; are not checked.
	/// </summary>
	public string Filter(string str, bool skipHtmlMark = true)
	{
		if (string.IsNullOrEmpty(str))
			return string.Empty;
		var skiping = false;
		for (int index = 0; index < str.Length; ++index)
		{
			if (skiping)
			{
				if (str[index] == '>')
					skiping = false;
				continue;
			}
			else
			{
				if (str[index] == '<' && skipHtmlMark)
				{
					if (skiping)
						UnityEngine.Debug.LogWarning("在HTML标记检查中遇到错误，'<'发生嵌套");
					skiping = true;
				}
			}

			List<string> list = null;
			if (!m_dictSensitives.TryGetValue(str[index], out list))
				continue;
			var sub = str.Substring(index);
			foreach (var item in list)
			{
				if (sub.StartsWith(item))
					str = str.Replace(item, new string('*', item.Length));
			}
		}
		return str;
	}

	public string GetSensitiveString(string str)
	{
		if (string.IsNullOrEmpty(str))
			return string.Empty;
		for (int index = 0; index < str.Length; ++index)
		{
			List<string> list = null;
			if (!m_dictSensitives.TryGetValue(str[index], out list))
				continue;
			var sub = str.Substring(index);
			foreach (var item in list)
			{
				// The earliest position in the string wins; among words sharing that first
				// character, load order decides.
				if (sub.StartsWith(item))
					return item;
			}
		}
		return string.Empty;
	}
}
