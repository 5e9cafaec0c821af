/*
 * Carries the codes of a pressed or released key to KeyDown and KeyUp handlers; Handled starts
 * false for each new event.
 */
using System.Windows;

namespace Arabic.Controls
{
    public class KbdEventArgs : RoutedEventArgs
    {
        public KeyCode KeyCode { get; private set; }

        public int PlatformkeyCode { get; private set; }

        public bool Handled { get; set; }

        public KbdEventArgs(KeyCode keyCode, int platformkeyCode)
        {
            KeyCode = keyCode;
            PlatformkeyCode = platformkeyCode;
            Handled = false;
        }
    }
}
