/*
 * Holds the name rules read from and written to the keyed binary form: two int limits under keys 1
 * and 2, a string array under key 3 and an array of WordSanitizations objects under key 4. ReadKey
 * fills each field as its key arrives and skips others. Write emits the ints only when non-zero
 * and the arrays whenever they are non-null, so an empty array is still written.
 */
using System.ComponentModel;
using raksha;

namespace com.torvinex.pangolin.config
{
    /// <summary>
    /// The rules for player names: their length, characters that count as the same, and words not allowed.
    /// </summary>
    public class NameConfig : RakshaItem
    {
        [DefaultValue(0)]
        public int MinimumCharacters = 0;
        [DefaultValue(0)]
        public int MaximumCharacters = 0;
        public string[] EquivalentCharacters = new string[0];
        public WordSanitizations[] BadWords = new WordSanitizations[0];

        public NameConfig()
        {
        }

        public NameConfig(RakshaRoot root) : base(root)
        {
        }

        protected override void ReadKey(int _key, ProtoInput _input)
        {
            switch (_key)
            {
                case 1:
                    this.MinimumCharacters = _input.ReadInt();
                    break;
                case 2:
                    this.MaximumCharacters = _input.ReadInt();
                    break;
                case 3:
                    this.EquivalentCharacters = _input.ReadStrings();
                    break;
                case 4:
                    // The object array comes back untyped and is cast to the element type. No
                    // factory is passed, so every element is read as a plain WordSanitizations.
                    this.BadWords = (WordSanitizations[])_input.ReadObjects(typeof(WordSanitizations));
                    break;
                default:
                    _input.Skip();
                    break;
            }
        }

        public override void Write(ProtoOutput _output)
        {
            if (this.MinimumCharacters != 0)
            {
                _output.Write(1U, this.MinimumCharacters);
            }
            if (this.MaximumCharacters != 0)
            {
                _output.Write(2U, this.MaximumCharacters);
            }
            if (this.EquivalentCharacters != null)
            {
                _output.Write(3U, this.EquivalentCharacters);
            }
            if (this.BadWords != null)
            {
                _output.Write(4U, this.BadWords);
            }
        }
    }
}
