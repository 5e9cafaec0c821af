/*
 * Turns a key's platform code into the text that the key types: the character of that code, so
 * 13 gives "\r" and 8 the backspace character, which SuperString applies to the character before
 * it.
 */
namespace Arabic.Utils
{
    public static class KeyCodeHelper
    {
        public static string Translate(int platformKeyCode)
        {
            return ((char)platformKeyCode).ToString();
        }
    }
}
