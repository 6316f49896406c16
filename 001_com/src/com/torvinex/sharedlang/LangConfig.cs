/*
 * Holds the parsed translation data and finds a language or translation by id with a linear search
 * that returns the first match. ReadKey fills the two arrays from keys 1 and 2. Write puts each
 * array back under its key whenever it is not null.
 */
using System;
using raksha;

namespace com.torvinex.sharedlang
{
    /// <summary>
    /// The root of the translations: the languages and every translated text.
    /// </summary>
    public class LangConfig : RakshaRoot
    {
        public Language[] languages = new Language[0];
        public Translation[] translations = new Translation[0];

        public LangConfig()
        {
        }

        public LangConfig(RakshaRoot root) : base(root)
        {
        }

        public Translation GetTranslationById(string id)
        {
            // A null or empty id, or a null array, gives null without searching; null entries in
            // the array are passed over.
            if (string.IsNullOrEmpty(id) || translations == null) return null;
            return Array.Find(translations, t => t != null && t.id == id);
        }

        public Language GetLanguageById(string id)
        {
            if (string.IsNullOrEmpty(id) || languages == null) return null;
            return Array.Find(languages, l => l != null && l.id == id);
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    // ReadObjects gathers this entry and every entry of key 1 that directly
                    // follows it, so one call fills the whole array.
                    this.languages = (Language[])_input.ReadObjects(typeof(Language));
                    break;
                case 2:
                    this.translations = (Translation[])_input.ReadObjects(typeof(Translation));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if (this.languages != null)
            {
                _output.Write(1U, this.languages);
            }
            if (this.translations != null)
            {
                _output.Write(2U, this.translations);
            }
        }
    }
}
