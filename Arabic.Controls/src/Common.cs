/*
 * Declares the small enums shared by the keyboard controls: language, key text color, layout ids
 * and kinds of key code.
 */
namespace Arabic.Controls
{
    using System;
    using System.Windows;
    using System.Windows.Controls;

    /// <summary>
    /// Language to use for keyboard 
    /// </summary>
    public enum KeyboardLanguage
    {
        Arabic,
        English
    }

    /// <summary>
    /// Color type for text block inside the SIP key, depending on the background color
    /// </summary>
    internal enum ForegroundColors
    {
        White,
        Black
    }

    /// <summary>
    /// Type for ids of the layouts 
    /// </summary>
    internal enum LayoutId
    {
        /// <summary>
        /// InitializeLayouts parses each Layout element's Id attribute into these names, ignoring
        /// case, and keys SIP.Layouts by them.
        /// </summary>
        Small,

        Capital,

        Symbols1,

        Symbols2
    }

    /// <summary>
    /// Code of a key 
    /// </summary>
    public enum KeyCode
    {
        AR,

        EN,

        CONTROL
    }
}
