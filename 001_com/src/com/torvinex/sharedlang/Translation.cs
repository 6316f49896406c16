/*
 * A translation keeps its id and one TranslationText per language. GetText scans these entries in
 * order and returns the first text whose language matches exactly and whose text is not empty.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.sharedlang
{
    /// <summary>
    /// A translated text: its id and its text in each language.
    /// </summary>
    public class Translation : RakshaItem
    {
        public string id = string.Empty;
        public TranslationText[] texts = new TranslationText[0];

        public Translation()
        {
        }

        public Translation(RakshaRoot root) : base(root)
        {
        }

        /// <summary>The text in the language, or null when there is none.</summary>
        public string GetText(string language)
        {
            if (texts == null) return null;
            foreach (var text in texts)
            {
                // Empty texts are skipped, so an entry without text lets the caller fall back, as
                // LangConfigHandler.Tran does when it tries the default language next.
                if (text != null && text.language == language && !string.IsNullOrEmpty(text.text)) return text.text;
            }
            return null;
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    this.id = _input.ReadString();
                    break;
                case 2:
                    this.texts = (TranslationText[])_input.ReadObjects(typeof(TranslationText));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            // The id is always written, even when empty; texts are written whenever the array is
            // not null.
            _output.Write(1U, this.id);
            if (this.texts != null)
            {
                _output.Write(2U, this.texts);
            }
        }
    }
}
