/*
 * Turns a CSV resource into a table of language name to key to text. The table is filled on the
 * first Localize call, which then looks keys up in the current Language. Setting Language raises
 * LocalizationChanged so listeners can refresh their text. An unknown language or key throws
 * KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.SimpleLocalization
{
	/// <summary>
	/// Reads Resources/Localization/Localization.csv (a Key column, then one column a language) and
	/// looks keys up in the current language.
	/// </summary>
	public static class LocalizationManager
	{
		/// <summary>
		/// Starts with an empty handler, so the setter can raise the event without a null check.
		/// </summary>
		public static event Action LocalizationChanged = () => { };

		private static readonly Dictionary<string, Dictionary<string, string>> Dictionary = new Dictionary<string, Dictionary<string, string>>();
		private static string language = "English";

		public static string Language
		{
			get => language;
			set
			{
				// Raises the event on every set, even when the value is unchanged.
				language = value;
				LocalizationChanged();
			}
		}

		public static string Localize (string localizationKey)
		{
			if (Dictionary.Count == 0)
			{
				Read();
			}

			if (!Dictionary.ContainsKey(Language)) throw new KeyNotFoundException("Language not found: " + Language);
			if (!Dictionary[Language].ContainsKey(localizationKey)) throw new KeyNotFoundException("Translation not found: " + localizationKey);

			return Dictionary[Language][localizationKey];
		}

		private static void Read ()
		{
			// Strips carriage returns, so files with CRLF line endings do not leave "\r" on the
			// last cell of each row.
			string[] lines = Resources.Load<TextAsset>("Localization/Localization").text.Replace("\r", "").Split('\n');
			string[] languages = lines[0].Split(',');

			for (int i = 1; i < languages.Length; i++)
			{
				Dictionary[languages[i]] = new Dictionary<string, string>();
			}

			for (int row = 1; row < lines.Length; row++)
			{
				// Splits on every comma, so a cell cannot itself contain a comma.
				string[] columns = lines[row].Split(',');

				// A short row fills only the languages it reaches, and a blank line yields one
				// cell and adds nothing. A repeated key takes the value from its later row.
				for (int i = 1; i < languages.Length && i < columns.Length; i++)
				{
					Dictionary[languages[i]][columns[0]] = columns[i];
				}
			}
		}
	}
}
