/*
 * Replaces configured bad words in a name. Matching ignores case and treats characters in the same
 * look-alike group as equal, and a word can be limited to word starts, word ends or whole words.
 * Sanitize applies the configured entries in turn, each one to the text as already changed by
 * earlier entries.
 */
using System.Text;
using com.torvinex.pangolin.config;
using UnityEngine;

namespace Util
{
    public struct NameSanitizer
    {
        /// <summary>
        /// One builder is shared by all instances and is emptied after each replacement.
        /// </summary>
        private static readonly StringBuilder replacement = new StringBuilder();

        private readonly NameConfig config;
        private readonly string[] leetEquivalents;

        public NameSanitizer(NameConfig config)
        {
            this.config = config;

            // Configured equivalent groups replace the built-in groups entirely instead of being
            // added to them.
            if (config.EquivalentCharacters != null && config.EquivalentCharacters.Length > 0)
            {
                leetEquivalents = config.EquivalentCharacters;
            }
            else
            {
                leetEquivalents = new[]
                {
                    "IilL1",
                    "Oo0",
                    "3Ee",
                    "7Tt",
                    "69gG",
                    "2szSZ",
                    "5sS"
                };
            }
        }

        public string Sanitize(string text)
        {
            // A default-constructed value has no config, so the text is returned unchanged.
            if (config == null)
            {
                return text;
            }

            // Each entry replaces only its first match, so a second occurrence of the same word is
            // left as is. For example, bad word "foo" with replacement "*" turns "F00d" into "*d",
            // because 0 and O share a group.
            for (var i = 0; i < config.BadWords.Length; ++i)
            {
                var sanitization = config.BadWords[i];

                var index = IndexOfWord(text, sanitization.BadWord, sanitization.Mode);
                if (index != -1)
                {
                    if (index > 0)
                    {
                        replacement.Append(text.Substring(0, index));
                    }

                    replacement.Append(sanitization.ReplacementWord);

                    // The matched span always has the bad word's length, so the text resumes right
                    // after it.
                    var end = index + sanitization.BadWord.Length;
                    if (end < text.Length)
                    {
                        replacement.Append(text.Substring(end));
                    }

                    text = replacement.ToString();

                    replacement.Length = 0;
                }
            }
            return text;
        }

        private int IndexOfWord(string text, string badWord, WordSanitizationMode mode)
        {
            // A bad word longer than the text never matches, because the loop body does not run.
            for (var offset = 0; offset <= text.Length - badWord.Length; ++offset)
            {
                if (LeetEquals(text, offset, badWord, mode))
                {
                    return offset;
                }
            }

            return -1;
        }

        private bool LeetEquals(string text, int offset, string badWord, WordSanitizationMode mode)
        {
            if (mode == WordSanitizationMode.StartOfWordOnly || mode == WordSanitizationMode.WholeWordOnly)
            {
                // Only letters count as neighbours, so digits, spaces and punctuation act as word
                // boundaries.
                if (offset > 0 && char.IsLetter(text[offset - 1]))
                {
                    return false;
                }
            }

            if (mode == WordSanitizationMode.EndOfWordOnly || mode == WordSanitizationMode.WholeWordOnly)
            {
                if (offset + badWord.Length < text.Length && char.IsLetter(text[offset + badWord.Length]))
                {
                    return false;
                }
            }

            for (var charIndex = 0; charIndex < badWord.Length; ++charIndex)
            {
                if (!LeetEquivalent(text[offset + charIndex], badWord[charIndex]))
                {
                    return false;
                }
            }

            return true;
        }

        private bool LeetEquivalent(char c, char d)
        {
            if (char.ToLower(c) == char.ToLower(d))
            {
                return true;
            }

            // Two characters also match when one group holds both. Because 's' appears in two
            // groups, it matches both '2' and '5', yet '2' and '5' do not match each other.
            for (var i = 0; i < leetEquivalents.Length; ++i)
            {
                if (leetEquivalents[i].IndexOf(c) != -1 && leetEquivalents[i].IndexOf(d) != -1)
                {
                    return true;
                }
            }

            return false;
        }
    }
}
