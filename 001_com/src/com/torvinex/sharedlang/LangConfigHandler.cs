using System.Collections.Generic;
using UnityEngine;

namespace com.torvinex.sharedlang
{
    /// <summary>
    /// Holds the translations loaded at start from the resource "LangConfig" (JSON) and serves them to
    /// SALang: the text in the current language, else in the first language of the config, else the
    /// caller's fallback, with [key] placeholders replaced.
    /// </summary>
    public class LangConfigHandler : ITranslator
    {
        public const string ResourcePath = "LangConfig";

        public static LangConfigHandler Instance { get; private set; }

        public LangConfig Data { get; private set; }

        /// <summary>Names the loaded content; requests carry it.</summary>
        public string Version { get; private set; }

        public static LangConfigHandler Load()
        {
            var asset = Resources.Load<TextAsset>(ResourcePath);
            if (asset == null)
            {
                throw new System.IO.FileNotFoundException("The language config resource is missing", ResourcePath);
            }
            var data = JsonFx.Json.JsonReader.Deserialize<LangConfig>(asset.text);
            data.SetRootOfAll();
            raksha.RakshaRoot.Register(data);
            Instance = new LangConfigHandler { Data = data, Version = ContentVersion.Of(asset.text) };
            SALang.Translator = Instance;
            return Instance;
        }

        public string DefaultLanguage
        {
            get { return Data.languages.Length > 0 ? Data.languages[0].id : null; }
        }

        public bool HasTran(string id)
        {
            return Lang.HasTran(Data.GetTranslationById(id));
        }

        public string Tran(string id, Dictionary<string, string> replacements, string fallback)
        {
            var translation = Data.GetTranslationById(id);
            string text = null;
            if (translation != null)
            {
                text = translation.GetText(Lang.CurrentLanguage) ?? translation.GetText(DefaultLanguage);
            }
            if (text == null)
            {
                text = fallback;
            }
            return text == null || replacements == null ? text : SALang.ReplaceString(text, replacements);
        }
    }
}
