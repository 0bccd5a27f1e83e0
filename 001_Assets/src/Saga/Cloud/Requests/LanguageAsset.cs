using System.Collections.Generic;
using UnityEngine;

/// <summary>The language table: string ids and their texts (the asset Resources/language, or an empty one).</summary>
public class LanguageAsset : ScriptableObject
{
	static LanguageAsset instance;
	public List<string> keys = new List<string>();
	public List<string> values = new List<string>();

	public static LanguageAsset Instance
	{
		get
		{
			if (instance == null) instance = Resources.Load<LanguageAsset>("language") ?? CreateInstance<LanguageAsset>();
			return instance;
		}
	}

	/// <summary>Takes the strings the server sends (RequestLanguage): each id's text, added or updated.</summary>
	public void set(Saga.Database.Entities.StringIDList strings)
	{
		foreach (var s in strings)
		{
			int i = keys.IndexOf(s.Id);
			if (i >= 0 && i < values.Count) values[i] = s.Text;
			else { keys.Add(s.Id); values.Add(s.Text); }
		}
	}

	/// <summary>The text of an id, or null.</summary>
	public string find(string id)
	{
		int i = keys.IndexOf(id);
		return i >= 0 && i < values.Count ? values[i] : null;
	}

	/// <summary>The id of a text, or null.</summary>
	public string findId(string text)
	{
		int i = values.IndexOf(text);
		return i >= 0 && i < keys.Count ? keys[i] : null;
	}

	/// <summary>The texts whose ids start with the prefix.</summary>
	public List<string> findMatchingKeysValues(string prefix)
	{
		var found = new List<string>();
		for (int i = 0; i < keys.Count && i < values.Count; i++)
			if (keys[i] != null && keys[i].StartsWith(prefix)) found.Add(values[i]);
		return found;
	}
}
