// Stand-in for the NGUI-style UI toolkit (third-party): Localization, a key -> text table per language read
// from a CSV ("KEY,English,..." then one row per key), loaded from the Resources TextAsset "Localization" or
// given by LoadCSV. Written for this project from its callers.
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public static class Localization
{
	#region State

	private static string sLanguage = "English";
	private static List<string> sLanguages;
	private static Dictionary<string, string[]> sTable;
	private static TextAsset sLoadedAsset;
	private static bool sFromResource;

	#endregion

	#region Lookup

	public static string language {
		get { return sLanguage; }
		set { sLanguage = value; }
	}

	/// <summary>The text of key in the current language; the key itself when there is none.</summary>
	public static string Get (string key)
	{
		if (key == null)
			return null;
		EnsureLoaded ();
		string[] tRow;
		int tColumn = sLanguages.IndexOf (sLanguage);
		if (tColumn >= 0 && sTable.TryGetValue (key, out tRow) && tColumn < tRow.Length && !string.IsNullOrEmpty (tRow [tColumn]))
			return tRow [tColumn];
		return key;
	}

	/// <summary>(Re)loads the table from the registered Resources "Localization" unless LoadCSV gave one.</summary>
	private static void EnsureLoaded ()
	{
		if (sTable != null && !sFromResource)
			return;
		TextAsset tAsset = Resources.Load ("Localization", typeof(TextAsset)) as TextAsset;
		if (sTable != null && ReferenceEquals (tAsset, sLoadedAsset))
			return;
		Parse (tAsset == null ? string.Empty : tAsset.text);
		sLoadedAsset = tAsset;
		sFromResource = true;
	}

	#endregion

	#region CSV

	/// <summary>Replaces the table with the one in csvText (null: back to the Resources "Localization" one).</summary>
	public static void LoadCSV (string csvText)
	{
		sLoadedAsset = null;
		if (csvText == null) {
			sTable = null;
			sFromResource = true;
			return;
		}
		Parse (csvText);
		sFromResource = false;
	}

	private static void Parse (string pText)
	{
		List<List<string>> tRows = ReadRows (pText);
		sLanguages = new List<string> ();
		sTable = new Dictionary<string, string[]> ();
		if (tRows.Count == 0)
			return;
		List<string> tHeader = tRows [0];
		for (int i = 1; i < tHeader.Count; i++)
			sLanguages.Add (tHeader [i].Trim ());
		for (int r = 1; r < tRows.Count; r++) {
			List<string> tRow = tRows [r];
			if (tRow.Count == 0 || string.IsNullOrEmpty (tRow [0]))
				continue;
			string[] tValues = new string[tRow.Count - 1];
			tRow.CopyTo (1, tValues, 0, tValues.Length);
			sTable [tRow [0]] = tValues;
		}
	}

	/// <summary>Rows of fields; a quoted field may hold commas, newlines and doubled quotes.</summary>
	private static List<List<string>> ReadRows (string pText)
	{
		List<List<string>> tRows = new List<List<string>> ();
		List<string> tRow = new List<string> ();
		StringBuilder tField = new StringBuilder ();
		bool tQuoted = false, tRowHasData = false;
		int tStart = pText.Length > 0 && pText [0] == '\uFEFF' ? 1 : 0;
		for (int i = tStart; i < pText.Length; i++) {
			char c = pText [i];
			if (tQuoted) {
				if (c != '"')
					tField.Append (c);
				else if (i + 1 < pText.Length && pText [i + 1] == '"')
					tField.Append (pText [++i]);
				else
					tQuoted = false;
			} else if (c == '"') {
				tQuoted = true;
				tRowHasData = true;
			} else if (c == ',') {
				tRow.Add (tField.ToString ());
				tField.Clear ();
				tRowHasData = true;
			} else if (c == '\r' || c == '\n') {
				if (c == '\r' && i + 1 < pText.Length && pText [i + 1] == '\n')
					i++;
				if (tRowHasData || tField.Length > 0) {
					tRow.Add (tField.ToString ());
					tRows.Add (tRow);
				}
				tRow = new List<string> ();
				tField.Clear ();
				tRowHasData = false;
			} else {
				tField.Append (c);
				tRowHasData = true;
			}
		}
		if (tRowHasData || tField.Length > 0) {
			tRow.Add (tField.ToString ());
			tRows.Add (tRow);
		}
		return tRows;
	}

	#endregion
}
