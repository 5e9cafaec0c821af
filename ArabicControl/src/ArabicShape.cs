/*
 * Turns an Arabic string in logical order into a string for left-to-right display. Each Arabic
 * letter found in the table is replaced with its final, initial, medial or isolated presentation
 * form, chosen by whether its neighbours join to it. The whole string is then reversed, while runs
 * of ASCII digits keep their order. DisplayArabic drives the work, using isDualJoining and
 * isRightJoining to test neighbours and ReverseKeepingDigits as its last step. The fields str and
 * Pstr are overwritten on every call.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Animation;

namespace Arabic.Controls
{
    public class ArabicShape
    {
        /// <summary>
        /// Row count of letterForms; the lookup loop in DisplayArabic scans exactly this many rows.
        /// </summary>
        const int N_DISTINCT_CHARACTERS = 36;
        string str;
        string Pstr;
        /// <summary>
        /// Column 0 holds the base letter and columns 1 to 4 hold its final, initial, medial and
        /// isolated forms. Non-connecting letters such as ذ repeat glyphs across columns, so any
        /// join state still yields a valid form.
        /// </summary>
        char[,] letterForms;
        /// <summary>
        /// Only letters in this list make the following letter take a joined form.
        /// </summary>
        char[] dualJoiningLetters;
        char[] rightJoiningLetters;
        
        public ArabicShape()
        {
            dualJoiningLetters = new char[] { 'ج', 'ح', 'خ', 'ه', 'ع', 'غ', 'ف', 'ق', 'ث', 'ص', 'ض', 'ط', 'ك', 'م', 'ن', 'ت', 'ل', 'ب', 'ي', 'س', 'ش', 'ظ', 'ئ' };
            // ژ has no row in letterForms, so it is never reshaped itself, yet it still counts as
            // a joining neighbour.
            rightJoiningLetters = new char[] { 'ا', 'أ', 'إ', 'آ', 'د', 'ذ', 'ر', 'ز', 'و', 'ؤ', 'ة', 'ى', 'ژ' };
            letterForms = new char[,] { { 'ذ', 'ﺬ', 'ﺫ', 'ﺬ', 'ﺫ' }, { 'د', 'ﺪ', 'ﺩ', 'ﺪ', 'ﺩ' },
                { 'ج', 'ﺞ', 'ﺟ', 'ﺠ', 'ﺝ' }, { 'ح', 'ﺢ', 'ﺣ', 'ﺤ', 'ﺡ' }, { 'خ', 'ﺦ', 'ﺧ', 'ﺨ', 'ﺥ' }, { 'ه', 'ﻪ', 'ﻫ', 'ﻬ', 'ﻩ' },
                { 'ع', 'ﻊ', 'ﻋ', 'ﻌ', 'ﻉ' }, { 'غ', 'ﻎ', 'ﻏ', 'ﻐ', 'ﻍ' }, { 'ف', 'ﻒ', 'ﻓ', 'ﻔ', 'ﻑ' }, { 'ق', 'ﻖ', 'ﻗ', 'ﻘ', 'ﻕ' }, 
                { 'ث', 'ﺚ', 'ﺛ', 'ﺜ', 'ﺙ' }, { 'ص', 'ﺺ', 'ﺻ', 'ﺼ', 'ﺹ' }, { 'ض', 'ﺾ', 'ﺿ', 'ﻀ', 'ﺽ' }, { 'ط', 'ﻂ', 'ﻃ', 'ﻄ', 'ﻁ' }, 
                { 'ك', 'ﻚ', 'ﻛ', 'ﻜ', 'ﻙ' }, { 'م', 'ﻢ', 'ﻣ', 'ﻤ', 'ﻡ' }, { 'ن', 'ﻦ', 'ﻧ', 'ﻨ', 'ﻥ' }, { 'ت', 'ﺖ', 'ﺗ', 'ﺘ', 'ﺕ' }, 
                { 'ا', 'ﺎ', 'ﺍ', 'ﺎ', 'ﺍ' }, { 'ل', 'ﻞ', 'ﻟ', 'ﻠ', 'ﻝ' }, { 'ب', 'ﺐ', 'ﺑ', 'ﺒ', 'ﺏ' }, { 'ي', 'ﻲ', 'ﻳ', 'ﻴ', 'ﻱ' }, 
                { 'س', 'ﺲ', 'ﺳ', 'ﺴ', 'ﺱ' }, { 'ش', 'ﺶ', 'ﺷ', 'ﺸ', 'ﺵ' }, { 'ظ', 'ﻆ', 'ﻇ', 'ﻈ', 'ﻅ' }, { 'ز', 'ﺰ', 'ﺯ', 'ﺰ', 'ﺯ' }, 
                { 'و', 'ﻮ', 'ﻭ', 'ﻮ', 'ﻭ' }, { 'ة', 'ﺔ', 'ﺓ', 'ﺓ', 'ﺓ' }, { 'ى', 'ﻰ', 'ﻯ', 'ﻰ', 'ﻯ' }, { 'ر', 'ﺮ', 'ﺭ', 'ﺮ', 'ﺭ' }, 
                { 'ؤ', 'ﺆ', 'ﺅ', 'ﺆ', 'ﺅ' }, { 'ء', 'ﺀ', 'ﺀ', 'ﺀ', 'ﺀ' }, { 'ئ', 'ﺊ', 'ﺋ', 'ﺌ', 'ﺉ' }, { 'أ', 'ﺄ', 'ﺃ', 'ﺄ', 'ﺃ' }, 
                { 'آ', 'ﺂ', 'ﺁ', 'ﺂ', 'ﺁ' }, { 'إ', 'ﺈ', 'ﺇ', 'ﺈ', 'ﺇ' } };
        }
        
        /// <summary>
        /// Reverses s in place, then flips each run of ASCII digits back. For "ab12", full reversal
        /// gives "21ba", the run "21" is restored, and s becomes "12ba".
        /// </summary>
        void ReverseKeepingDigits(ref string s)
        {
            string result = "";
            string digits;
            char[] temp = s.ToCharArray();
            Array.Reverse(temp, 0, temp.Length);
            s = new string(temp);
            for (int i = 0; i < s.Length; )
            {
                if (s[i] >= '0' && s[i] <= '9')
                {
                    digits = "";
                    // Gathers the whole consecutive digit run; the i < s.Length test stops it at
                    // the end of the string.
                    while (i < s.Length && s[i] >= '0' && s[i] <= '9')
                    {
                        digits += s[i];
                        i++;
                    }
                    temp = digits.ToCharArray();
                    Array.Reverse(temp, 0, temp.Length);
                    digits = new string(temp);
                    result += digits;
                }
                else
                {
                    result += s[i];
                    i++;
                }
            }
            s = result;
        }
        
        public string DisplayArabic(string s)
        {
            // Strings of zero or one character come back unshaped and unreversed; a null s throws
            // on the Length access.
            if (s.Length <= 1)
                return s;
            str = s;

            Pstr = str;
            bool joinsPrevious;
            bool joinsNext;

            for (int j = 0; j < str.Length; j++)
            {
                char ch = str[j];
                // Characters in range but without a table row are skipped by the check below and
                // stay unchanged.
                if ((ch >= 0x0621 && ch <= 0x064a) || (ch >= 0x067e && ch <= 0x06d3))
                {
                    int i = 0;
                    for (; i < N_DISTINCT_CHARACTERS; i++)
                    {
                        if (letterForms[i, 0] == str[j])
                        {
                            break;
                        }
                    }
                    if (i == N_DISTINCT_CHARACTERS)
                        continue;
                    // Neighbours are read from str, the unshaped input, because Pstr already holds
                    // presentation forms that are absent from the joining lists.
                    if (j == str.Length - 1)
                        joinsNext = false;
                    else
                        joinsNext = isDualJoining(str[j + 1]) || isRightJoining(str[j + 1]);
                    if (j == 0)
                        joinsPrevious = false;
                    else
                        joinsPrevious = isDualJoining(str[j - 1]);

                    //Middle Mode
                    if (joinsPrevious == true && joinsNext == true)
                    {
                        // Each swap replaces one char with one char, so index j in Pstr stays
                        // aligned with str. In "بيت", ي has ب before it and ت after it, so it
                        // takes column 3, the medial form.
                        Pstr = Pstr.Remove(j, 1);
                        Pstr = Pstr.Insert(j, letterForms[i, 3].ToString());
                    }
                    
                    //End Mode
                    if (joinsPrevious == true && joinsNext == false)
                    {
                        Pstr = Pstr.Remove(j, 1);
                        Pstr = Pstr.Insert(j, letterForms[i, 1].ToString());
                    }
                    
                    //Begining Mode
                    if (joinsPrevious == false && joinsNext == true)
                    {
                        Pstr = Pstr.Remove(j, 1);
                        Pstr = Pstr.Insert(j, letterForms[i, 2].ToString());
                    }
                    
                    //Alone Mode
                    if (joinsPrevious == false && joinsNext == false)
                    {
                        Pstr = Pstr.Remove(j, 1);
                        Pstr = Pstr.Insert(j, letterForms[i, 4].ToString());
                    }
                }
            }
            // Turns logical right-to-left order into visual left-to-right order.
            ReverseKeepingDigits(ref Pstr);
            return Pstr;
        }
        
        bool isDualJoining(char ch)
        {
            for (int i = 0; i < dualJoiningLetters.Length; i++)
            {
                if (ch == dualJoiningLetters[i])
                    return true;
            }
            return false;
        }
        
        bool isRightJoining(char ch)
        {
            for (int i = 0; i < rightJoiningLetters.Length; i++)
            {
                if (ch == rightJoiningLetters[i])
                    return true;
            }
            return false;
        }
    }
}
