/*
 * Loads localized strings, grouped by category, from a text asset. An unindented line names a
 * category, and each tab-indented line under it holds a key and a value separated by tabs.
 * Initialize must run before the static category fields are read: it parses the file into _data,
 * then binds each field to its category.
 */
using System.Collections.Generic;
using System.IO;


public class StringsData
{
    public const string FILENAME = "Strings";

	// categories
	public static StringsData.CategoryDict InitializationSystem;
	public static StringsData.CategoryDict NetworkSystem;

	#region Data
	public class CategoryDict : Dictionary<string, string>
	{
		public string GetValue(string key)
		{
			string ret;
			if (!this.TryGetValue(key, out ret))
				ret = "N/A";
			return ret;
		}
	}
	protected static Dictionary<string, CategoryDict> _data = new Dictionary<string, CategoryDict>();
	#endregion

	public static void Initialize()
	{
		_SetupData();

		_FindCategory("InitializationSystem", out InitializationSystem);
		_FindCategory("NetworkSystem", out NetworkSystem);
	}

	static void _SetupData()
	{
		var content = AssetLoader.LoadText(FILENAME);
		using (var reader = new StringReader(content))
		{
			string lineStr;
			CategoryDict category = null;
			while ((lineStr = reader.ReadLine()) != null)
			{
				if (lineStr == string.Empty)
					continue;

				DebugEx.Assert(!lineStr.StartsWith(" "));
				if (lineStr[0] != '\t')
				{
					// literal without '\t'(or '\n') is category.
					DebugEx.Assert(!lineStr.Contains(" "));
					category = new CategoryDict();
					// A repeated category name replaces the earlier dictionary, and a repeated key
					// overwrites its earlier value.
					_data[lineStr] = category;
					continue;
				}

				// remove tabs at the file's line start.
				lineStr = lineStr.TrimStart(new char[]{'\t'});

				// through '\t' split key and value.
				var tabIndex = lineStr.IndexOf('\t');
				DebugEx.Assert(tabIndex > 0);
				// For example, a line of a tab, Title, two tabs and Hello[]World gives the key
				// Title and the value Hello, a newline, World.
				var key = lineStr.Substring(0, tabIndex);

				// removing redundant '\t'
				do
				{
					++tabIndex;
				} while (tabIndex < lineStr.Length && lineStr[tabIndex] == '\t');

				// `value` could be empty.
				var value = lineStr.Substring(tabIndex);

				// replacing newline string to newline character.
				value = value.Replace("[]", "\n");
				category[key] = value;
			}
		}
	}

	static void _FindCategory(string categoryName, out CategoryDict category)
	{
		category = null;
		if (!_data.TryGetValue(categoryName, out category))
		{
			DebugEx.LogError(string.Format(@"Strings category ""{0}"" is NOT existed!", categoryName));
			// A missing category is logged and bound to an empty dictionary, so every lookup in it
			// returns N/A.
			category = new CategoryDict();
		}
	}
}
