using System;
using System.Collections.Generic;
using System.Text.Json;
using UnityEngine;

namespace Framework.Localization
{
	/// <summary>
	/// The game's texts. Each locale has its table in the text asset "Localization/&lt;locale&gt;":
	/// a JSON object of bundles, each bundle mapping a text id to its text. The locale chosen with
	/// Load and kept with SaveLocale is the one read on the next start.
	/// </summary>
	public static class LocalizationManager
	{
		const string FOLDER = "Localization";
		const string LOCALE_KEY = "Locale";
		const string DEFAULT_LOCALE = "en";

		static string language;
		static string[] locales;
		static readonly Dictionary<string, Dictionary<string, Dictionary<string, string>>> tables =
			new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();

		/// <summary>
		/// Raised after Load, so that shown texts can be read again.
		/// </summary>
		public static event Action OnLocalizationLoaded;

		/// <summary>
		/// The current locale code ("en", "fr", ...): the saved one until Load picks another.
		/// </summary>
		public static string Language
		{
			get
			{
				if (language == null)
				{
					language = PlayerPrefs.GetString(LOCALE_KEY, DEFAULT_LOCALE);
				}
				return language;
			}
		}

		/// <summary>
		/// The codes of the locales that have a table, in name order.
		/// </summary>
		public static string[] Locales
		{
			get
			{
				if (locales == null)
				{
					TextAsset[] assets = Resources.LoadAll<TextAsset>(FOLDER);
					locales = new string[assets.Length];
					for (int i = 0; i < assets.Length; i++)
					{
						locales[i] = assets[i].name;
					}
				}
				return locales;
			}
		}

		public static void Load(string locale)
		{
			language = locale;
			GetTable(locale);

			if (OnLocalizationLoaded != null)
			{
				OnLocalizationLoaded();
			}
		}

		public static void SaveLocale()
		{
			PlayerPrefs.SetString(LOCALE_KEY, Language);
			PlayerPrefs.Save();
		}

		/// <summary>
		/// The text of id in the bundle, in the current locale. A text that the table lacks reads
		/// as its id.
		/// </summary>
		public static string GetText(string bundleID, string id)
		{
			Dictionary<string, string> bundle;
			string text;
			if (bundleID != null && id != null
				&& GetTable(Language).TryGetValue(bundleID, out bundle)
				&& bundle.TryGetValue(id, out text))
			{
				return text;
			}
			return id;
		}

		static Dictionary<string, Dictionary<string, string>> GetTable(string locale)
		{
			Dictionary<string, Dictionary<string, string>> table;
			if (!tables.TryGetValue(locale, out table))
			{
				TextAsset asset = Resources.Load<TextAsset>(FOLDER + "/" + locale);
				table = asset == null
					? new Dictionary<string, Dictionary<string, string>>()
					: JsonSerializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(asset.text);
				tables[locale] = table;
			}
			return table;
		}
	}
}
