/*
 * String work for the right-to-left controls: reversing a line for display, and cutting a text
 * into words the way RTLTextBlock wraps it, each word keeping the space or carriage return that
 * ends it.
 */
using System;

namespace Arabic.Utils
{
    public static class StringHelper
    {
        public static string ReverseString(string text)
        {
            char[] characters = text.ToCharArray();
            Array.Reverse(characters);
            return new string(characters);
        }

        /// <summary>
        /// Returns the word from start up to and including the next space or "\r", and sets end to
        /// the index after it; "ab cd" from 0 gives "ab " and 3. From the end of the text on it
        /// returns null.
        /// </summary>
        public static string GetNextWord(string text, int start, out int end)
        {
            end = start;
            if (start >= text.Length)
                return null;

            int stop = text.IndexOfAny(new[] { ' ', '\r' }, start);
            end = stop == -1 ? text.Length : stop + 1;
            return text.Substring(start, end - start);
        }
    }
}
