using System;
using TorviNex;

namespace com.torvinex.logger.logstash
{
    public static class CharArraySearches
    {
        /// <summary>
        /// Scans the half-open range [startIndex, endIndex) and returns the first matching index,
        /// or -1 when nothing matches or the range is empty.
        /// </summary>
        public static int FindIndexForward(this CharArray charArray, Predicate<char> predicate, int startIndex, int endIndex)
        {
            for (var index = startIndex; index < endIndex; index++)
            {
                if (predicate(charArray.Chars[index]))
                {
                    return index;
                }
            }
            return -1;
        }

        /// <summary>
        /// Scans from lastIndex down to, but not including, beforeStartIndex, and returns -1 if
        /// nothing matches. Pass -1 as beforeStartIndex to include index 0.
        /// </summary>
        public static int FindIndexBackward(this CharArray charArray, Predicate<char> predicate, int beforeStartIndex, int lastIndex)
        {
            for (var index = lastIndex; index > beforeStartIndex; index--)
            {
                if (predicate(charArray.Chars[index]))
                {
                    return index;
                }
            }
            return -1;
        }

        /// <summary>
        /// Skip past any trailing whitespace, read last word, stop when structured close (i.e.} or ] or ) or whitespace (i.e. A={1} B={1 {2 {3}}} would all yield single-token results)
        /// </summary>
        public static void CopyLastWord(this CharArray charArray, int beforeStartIndex, int lastIndex, CharArray destination)
        {
            // Stays -1 when no letter, digit or underscore lies in range, and then nothing is
            // written.
            var writeToIndex = -1;

            // find destination
            var readIndex = lastIndex;
            // This loop first skips trailing non-word chars, such as the space before the '=' in
            // "X = 23".
            for (; readIndex > beforeStartIndex; readIndex--)
            {
                var ch = charArray.Chars[readIndex];
                if (char.IsLetterOrDigit(ch) || ch == '_')
                {
                    writeToIndex = readIndex;
                    break; // found start of readable chars, time to move on to finding the end of the last word
                }
            }

            // find start

            for (; readIndex > beforeStartIndex; readIndex--)
            {
                var ch = charArray.Chars[readIndex];
                if (!(char.IsLetterOrDigit(ch) || ch == '_')) // can't allow name=value, name={2=3}=value, etc. is okay
                {
                    // Example: in "ab cd" with lastIndex 4, writeToIndex is 4, the loop stops at
                    // the space at 2, and 2 chars are copied from 3, giving "cd".
                    destination.Write(charArray.Chars, readIndex + 1, writeToIndex - readIndex);
                    return;
                }
            }

            // Reached when the word runs back to beforeStartIndex + 1, so the copy starts there.
            if (writeToIndex != -1)
            {
                // if you were so naughty as to read all the way to the start, it's also considered a success
                var readBeforeIndex = beforeStartIndex + 1; // include first index
                var expectedLength = writeToIndex + 1 - readBeforeIndex;
                destination.Write(charArray.Chars, readBeforeIndex, expectedLength);
            }
        }

        /// <summary>
        /// Openers and closers pair by position, so index i in one matches index i in the other.
        /// </summary>
        private static char[] structuredOpeners = new char[] {'{', '[', '('}, structuredClosers = new char[] {'}', ']', ')'};

        /// <summary>
        /// Nothing is written when the range is empty or holds only whitespace.
        /// </summary>
        public static void ReadStructureOrWord(this CharArray charArray, int startIndex, int endIndex, CharArray destination)
        {
            ReadStructureOrWord(charArray, ref startIndex, ref endIndex);
            if (endIndex > startIndex)
            {
                destination.Write(charArray.Chars, startIndex, endIndex - startIndex);
            }
        }

		/// <summary>
		/// On return, startIndex is past any leading whitespace, and endIndex is the first
		/// whitespace outside a bracket group, or is unchanged. Example: " {a b} c" yields "{a b}".
		/// </summary>
		public static void ReadStructureOrWord(this CharArray charArray, ref int startIndex, ref int endIndex)
		{
			// skip over any leading whitespace
			while (startIndex < endIndex)
            {
                if (char.IsWhiteSpace(charArray.Chars[startIndex]))
                    startIndex++;
                else break;
            }

            for (var index = startIndex; index < endIndex; index++)
            {
                var ch = charArray.Chars[index];

                if (char.IsWhiteSpace(ch))
                {
                    endIndex = index;
                    break;
                }

                var structureOpenerIndex = GetStructureOpenerIndex(ch);
                if (structureOpenerIndex != -1)
                {
                    // Whitespace inside a closed group does not end the token. An opener that
                    // never closes is read as an ordinary char.
                    var matchingStructureCloser = FindEndOfStructure(charArray, index + 1, endIndex, structuredClosers[structureOpenerIndex]);
                    if (matchingStructureCloser !=-1)
                    {
                        // skip to what should be the closing char of this current struct-y structure
                        index = matchingStructureCloser;
                    }
                }
            }
        }

        private static int GetStructureOpenerIndex(char ch)
        {
            var structureOpenerIndex = -1;
            for (var i = 0; i < structuredOpeners.Length; i++)
            {
                if (ch == structuredOpeners[i])
                {
                    structureOpenerIndex = i;
                    break;
                }
            }
            return structureOpenerIndex;
        }

        /// <summary>
        /// Returns the index of this group's closer, skipping over nested groups of any bracket
        /// type, or -1 if the group does not close before endIndex.
        /// </summary>
        private static int FindEndOfStructure(CharArray charArray, int index, int endIndex, char structuredCloser)
        {
            for (; index < endIndex; index++)
            {
                var ch = charArray.Chars[index];
                if (ch == structuredCloser)
                {
                    return index;
                }

                var structureOpenerIndex = GetStructureOpenerIndex(ch);
                if (structureOpenerIndex != -1)
                {
                    var subCloser = FindEndOfStructure(charArray, index + 1, endIndex, structuredClosers[structureOpenerIndex]);
                    if (subCloser != -1)
                    {
                        // skip to what should be the closing char of this current struct-y structure
                        index = subCloser;
                    }
                }
            }
            return -1;
        }
    }
}
