/*
 * Carries one language code and its text under keys 1 and 2; both are read as UTF-8 strings and
 * written only when non-empty.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.sharedlang
{
    /// <summary>
    /// The text of a translation in one language.
    /// </summary>
    public class TranslationText : RakshaItem
    {
        [DefaultValue("")]
        public string language = string.Empty;
        [DefaultValue("")]
        public string text = string.Empty;

        public TranslationText()
        {
        }

        public TranslationText(RakshaRoot root) : base(root)
        {
        }

        /// <summary>
        /// Unknown keys are skipped, so the entry still reads when the message has extra fields.
        /// </summary>
        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    this.language = _input.ReadString();
                    break;
                case 2:
                    this.text = _input.ReadString();
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            // An entry with an empty language and text writes as an empty message and reads back
            // as empty strings; Translation.GetText passes over the empty text.
            if (!string.IsNullOrEmpty(this.language))
            {
                _output.Write(1U, this.language);
            }
            if (!string.IsNullOrEmpty(this.text))
            {
                _output.Write(2U, this.text);
            }
        }
    }
}
