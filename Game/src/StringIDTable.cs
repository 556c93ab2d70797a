/*
 * Loads the JSON string table for the current language and looks up UI strings by ID, returning
 * null for unknown IDs.
 */
using LitJson;

//////////LocalizationLib////////////////
public class StringIDTable
{
	public class StringLib
	{
		public string[]		m_szstrStrings;
		
		public StringLib(string[] strings)
		{
			m_szstrStrings = strings;
		}
	}
	
	protected JsonData m_objLanguageTable;

	public string GetUIString(string stringId)
	{
		if (!m_objLanguageTable.Contains(stringId))
			return null;
		return m_objLanguageTable[stringId].ToString();
	}

	public void LoadStrings()
	{
		var file = GameClient.Instance.m_strLanguage + "/language_" + GameClient.Instance.m_strLanguage;
		ResourceSystem.LoadAsync("Localization/" + file, delegate(UnityEngine.Object asset)
		{
			var textAsset = asset as UnityEngine.TextAsset;
			// Each load replaces the whole table, and the text asset is unloaded once parsed.
			m_objLanguageTable = JsonMapper.ToObject(textAsset.text);
			UnityEngine.Resources.UnloadAsset(textAsset);
		});
	}
}
