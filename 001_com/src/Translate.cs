/*
 * Sets a UI Text from the localisation tables and keeps it translated when the device language
 * changes. At play start it either translates a fixed id with a fallback or picks a random entry
 * among ids that start with a prefix. The Tran methods let code replace the id, replacement values
 * and fallback later. Prefix matches are cached in a static dictionary shared by all instances.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using com.torvinex.sharedlang;

[RequireComponent(typeof(Text))]
[ExecuteInEditMode]
public class Translate : MonoBehaviour {	
	[SerializeField] private string TranslationId = string.Empty;
	[SerializeField] private string TranslationFallback = string.Empty;
	[SerializeField] private Text Text;
    [SerializeField] private bool translationIdIsRandomPrefix;

	private string lastTranslation;
	private Dictionary<string, string> replacements;
    /// <summary>
    /// Keyed by prefix, filled on the first lookup and never cleared, so HasTran is checked only
    /// once per prefix for the whole run.
    /// </summary>
    private static Dictionary<string, Translation[]> translationsByPrefixes = new Dictionary<string, Translation[]>();

	private void Awake() {
		if (Text == null) {
			Text = GetComponent<Text>();
		}

		// In the editor an empty fallback is taken from the text authored on the component.
		if (!Application.isPlaying && string.IsNullOrEmpty(TranslationFallback)) {
			TranslationFallback = Text.text;
		}

		if (Application.isPlaying) {
			DoTranslation();
		}

		// Subscribes in edit mode as well, since the component runs there too; OnDestroy removes
		// the handler.
		DeviceSettings.LanguageChanged += HandleLanguageChanged;
	}

	void OnDestroy() {
		DeviceSettings.LanguageChanged -= HandleLanguageChanged;
	}

	private void HandleLanguageChanged(string newLanguage) {
		// if script's text has not changed, ie. it contains a translated text, translate it again
		if (Text.text == lastTranslation) { 
			DoTranslation();
		}
	}

	private void DoTranslation()
	{
        if (translationIdIsRandomPrefix)
        {
            Translation[] translations;
            if (!translationsByPrefixes.TryGetValue(TranslationId, out translations))
            {
                // Matching ignores case and keeps only ids that have a translation: the prefix
                // "tip_" matches "TIP_01" and "tip_02".
                var translationsArray = Array.FindAll(LangConfigHandler.Instance.Data.translations, t =>
                    t.id.StartsWith(TranslationId, StringComparison.CurrentCultureIgnoreCase)
                    && Lang.HasTran(t));

                translationsByPrefixes[TranslationId] = translationsArray;
                translations = translationsArray;
            }

            if (translations != null && translations.Length > 0)
            {
                // The integer Range excludes its upper bound, so 3 matches give an index from 0 to
                // 2; an empty match set leaves the text untouched.
                var index = UnityEngine.Random.Range(0, translations.Length);
                SetTranslation(Lang.Tran(translations[index].id, replacements));
            }
        }
        else
        {
            SetTranslation(Lang.Tran(TranslationId, replacements, TranslationFallback));
        }
    }

	private void SetTranslation(string translation) {
		this.lastTranslation = translation;

		if (!Text) // Fixes a console error where base game text didn't exist
		{
			Text = GetComponent<Text>();
		}

		Text.text = translation;
	}

	public void Tran(string id, string key, string value, string fallback = null)
	{
		Tran(id, new Dictionary<string, string>() { { key, value } }, fallback);
	}

	public void Tran(string id, Dictionary<string, string> replacements, string fallback = null)
	{
		TranslationId = id;
		// Stored so that a later language change repeats this translation with the same values.
		this.replacements = replacements;
		TranslationFallback = fallback;
		SetTranslation(Lang.Tran(id, replacements, fallback));
	}
}
