/*
 * Draws one key from its KeyboardKey model and turns touch into key events. A finger sliding onto
 * the key highlights it, swaps its icon colour and raises KeyDown. A touch frame reporting a lift
 * marks the key. Leaving restores the colours and raises KeyUp, with key codes only if the finger
 * was lifted over the key. Tap sounds are loaded once for all keys from embedded WAV files and
 * played through XNA.
 */
using System;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Audio;

namespace Arabic.Controls
{
    public partial class Key : UserControl
    {
        /// <summary>
        /// Idle key fill: a fixed dark grey on a dark theme, the page background on a light one.
        /// </summary>
        internal static Brush BtnBrush;

        bool isTouchUp = false;

        #region Static Methods

        /// <summary>
        /// Runs before any Key is constructed, so PhoneButtonColor is already in the application
        /// resources when Key.xaml's StaticResource lookup for the rectangle fill runs.
        /// </summary>
        static Key()
        {
            if (ApplicationGlobals.IsDarkTheme)
                BtnBrush = new SolidColorBrush(System.Windows.Media.Color.FromArgb(255, 63, 63, 63));
            else BtnBrush = ApplicationGlobals.BgBrush;

            // Share brush resources with other page XAML
            Application.Current.Resources.Add("PhoneButtonColor", BtnBrush);

            Assembly executingAssembly = typeof(Key).Assembly;

            using (Stream assetStream = executingAssembly.GetManifestResourceStream("Arabic.Controls.Sounds.KbdKeyTap.wav"))
            {
                effectNormal = SoundEffect.FromStream(assetStream);
            }

            using (Stream assetStream = executingAssembly.GetManifestResourceStream("Arabic.Controls.Sounds.KbdFunction.wav"))
            {
                effectSpecial = SoundEffect.FromStream(assetStream);
            }

            using (Stream assetStream = executingAssembly.GetManifestResourceStream("Arabic.Controls.Sounds.KbdSpacebar.wav"))
            {
                effectSpacebar = SoundEffect.FromStream(assetStream);
            }

            // XNA sound effects in a Silverlight app need the XNA framework dispatcher pumped;
            // this pumps it once after loading.
            FrameworkDispatcher.Update();
        }

        static SoundEffect effectNormal;
        static SoundEffect effectSpecial;
        static SoundEffect effectSpacebar;

        #endregion

        internal Key()
        {
            InitializeComponent();
        }

        internal Key(KeyboardKey keyModel)
        {
            this.DataContext = keyModel;
            InitializeComponent();
        }

        #region Private Methods

        /// <summary>
        /// The spacebar check comes first, so a key that counts as both spacebar and special plays
        /// the spacebar sound; every sound plays at volume 0.6 with no pitch or pan shift.
        /// </summary>
        internal void PlaySound()
        {
            var key = this.DataContext as KeyboardKey;
            if (Arabic.Controls.SIP.Instance.IsSpacebar(key))
            {
                effectSpacebar.Play(.6f, 0, 0);
            }
            else if (Arabic.Controls.SIP.Instance.IsSpecialKey(key))
            {
                effectSpecial.Play(.6f, 0, 0);
            }
            else
            {
                effectNormal.Play(.6f, 0, 0);
            }
        }

        /// <summary>
        /// Raises KeyDown with null arguments, unlike the MouseEnter path, so handlers must accept
        /// a null KbdEventArgs.
        /// </summary>
        private void button1_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            rectangle.Fill = ApplicationGlobals.FgBrush;
            textBlock.Foreground = ApplicationGlobals.BgBrush;

            PlaySound();
            KeyDown(this, null);
        }

        private void button_MouseLeave(object sender, MouseEventArgs e)
        {
            // Unsubscribes first, so this key stops reacting to touch frames once the finger has
            // left it.
            Touch.FrameReported -= Touch_FrameReported;

            rectangle.Fill = BtnBrush;
            textBlock.Foreground = ApplicationGlobals.FgBrush;

            KbdEventArgs kbdArgs = null;
            KeyboardKey keyModel = (KeyboardKey)this.DataContext;
            keyModel.SwitchColors();

            // A finger that slid off without lifting leaves isTouchUp false, and KeyUp then gets
            // null instead of key codes; the flag is reset either way for the next press.
            if (isTouchUp)
            {
                kbdArgs = new KbdEventArgs(keyModel.KeyCode, keyModel.PlatformkeyCode);
            }
            isTouchUp = false;
            KeyUp(this, kbdArgs);
        }

        private void button_MouseEnter(object sender, MouseEventArgs e)
        {
            // Subscribed on each entry and removed on leave, so lifts are tracked only while the
            // finger is over this key.
            Touch.FrameReported += new TouchFrameEventHandler(Touch_FrameReported);

            isTouchUp = false;

            rectangle.Fill = ApplicationGlobals.FgBrush;
            textBlock.Foreground = ApplicationGlobals.BgBrush;

            KeyboardKey keyModel = this.DataContext as KeyboardKey;
            keyModel.SwitchColors();
            KbdEventArgs kbdArgs = new KbdEventArgs(keyModel.KeyCode, keyModel.PlatformkeyCode);
            
            KeyDown(this, kbdArgs);
        }

        private void Touch_FrameReported(object sender, TouchFrameEventArgs e)
        {
            try
            {
                // An ArgumentException from reading the primary touch point counts as a lift.
                if (e.GetPrimaryTouchPoint(this).Action == TouchAction.Up)
                {
                    isTouchUp = true;
                }
            }
            catch (ArgumentException)
            {
                isTouchUp = true;
            }
        }
        
        #endregion

        #region KeyDown & KeyUp Events

        public delegate void KeyDownEventHandler(object sender, KbdEventArgs e);

        public event KeyDownEventHandler KeyDown;
        public event KeyDownEventHandler KeyUp;

        #endregion
    }
}
