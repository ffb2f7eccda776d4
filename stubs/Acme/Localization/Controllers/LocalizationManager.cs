// Stand-in for the maker's Acme.Localization (a text table library; can't be had): texts from Resources/Localization.json.
using System;
using System.Collections.Generic;
using Acme.Localization.Enums;
using Acme.Localization.Interfaces;
using Acme.Localization.Signals;
using Newtonsoft.Json;
using UnityEngine;

namespace Acme.Localization.Controllers
{
	public class LocalizationManager : ILocalizationLanguage
	{
		private readonly LocalizationSignal.OnLanguageChanged _onLanguageChanged;
		private readonly Dictionary<string, Dictionary<string, Dictionary<string, string>>> _texts;
		private Language _language;

		public LocalizationManager(LocalizationSignal.OnLanguageChanged onLanguageChanged)
		{
			_onLanguageChanged = onLanguageChanged;
			var asset = Resources.Load<TextAsset>("Localization");
			_texts = asset == null
				? new Dictionary<string, Dictionary<string, Dictionary<string, string>>>()
				: JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, Dictionary<string, string>>>>(asset.text);
		}

		public Language CurrentLanguage
		{
			get => _language;
			set
			{
				if (_language == value)
				{
					return;
				}
				_language = value;
				_onLanguageChanged.Fire();
			}
		}

		public void NextLanguage() => CurrentLanguage = (Language)(((int)_language + 1) % Enum.GetValues(typeof(Language)).Length);

		public string Get(string table, string key)
		{
			return table != null && key != null && _texts.TryGetValue(_language.ToString(), out var tables)
				&& tables.TryGetValue(table, out var texts) && texts.TryGetValue(key, out var text) ? text : key;
		}
	}
}
