/*
 * The text of a box as typed, backspace characters included. It converts to and from string,
 * XmlSerializer writes and reads it as its character codes (XML can't hold a backspace), and
 * DisplayText is the text with each backspace done. FixString does the backspaces in the text
 * itself, as after reading a saved text.
 */
using System.Text;

namespace Arabic.Utils
{
    public class SuperString
    {
        private string text = string.Empty;

        public char[] Characters
        {
            get { return text.ToCharArray(); }
            set { text = new string(value); }
        }

        /// <summary>
        /// A backspace removes the character before it, and does nothing at the start: "ab\bc"
        /// shows "ac".
        /// </summary>
        public string DisplayText
        {
            get
            {
                StringBuilder shown = new StringBuilder();
                foreach (char character in text)
                {
                    if (character != '\b')
                        shown.Append(character);
                    else if (shown.Length > 0)
                        shown.Length--;
                }
                return shown.ToString();
            }
        }

        public void FixString()
        {
            text = DisplayText;
        }

        public static implicit operator string(SuperString value)
        {
            return value == null ? null : value.text;
        }

        public static implicit operator SuperString(string value)
        {
            return new SuperString { text = value ?? string.Empty };
        }
    }
}
