/*
 * Shows a sliding on-screen keyboard whose key rows are built from the layouts held by the SIP
 * singleton. Rows are cached per layout id, so each layout's rows are created once and swapped
 * into stackPanel when the shift or symbol keys change layout. Each Key raises KeyDown and KeyUp
 * into this control. KeyDown places an enlarged preview of the pressed key on the canvas and
 * starts backspace auto-repeat; KeyUp hides the preview, switches layouts and forwards other keys
 * through the public KeyUp event. Timer callbacks run off the UI thread, so whatever they change
 * on screen or pass to listeners goes through Dispatcher.BeginInvoke. FirstInitialize and
 * InitializeKeyboard must run before keys are pressed, since the first rows and bigKey are created
 * there.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Threading;
using System.Collections.Generic;
using Microsoft.Phone.Controls;
using Arabic.Utils;

namespace Arabic.Controls
{
    public partial class Keyboard : UserControl
    {
        /// <summary>
        /// Hides the SIP and slides the keyboard down by its own height. Unlike Hide, it attaches
        /// no handler to bring the keyboard back up afterwards.
        /// </summary>
        public void Dismiss()
        {
            SIP.Instance.Hide();
            KeyboardHide(this, null);

            SlideKeyFrame.Value = Height;
            KeyboardSlide.Begin();
        }

        // Raised when a key is released.
        public event Key.KeyDownEventHandler KeyUp;

        // Raised when the keyboard is hidden.
        public event EventHandler KeyboardHide;
        // Raised when the keyboard is shown.
        public event EventHandler KeyboardShow;

        /// <summary>
        /// Key codes compared against KbdEventArgs.PlatformkeyCode in Key_KeyUp; releases with the
        /// first three switch layouts instead of being forwarded.
        /// </summary>
        private const int SHIFT_CODE = 233;
        private const int SYM_CODE = 0;
        private const int SYM2_CODE = 380;
        private const int BACKSPACE_CODE = 8;
        /// <summary>
        /// Enlarged, non-interactive copy shown above the pressed key. It is created in
        /// InitializeKeyboard and rebound to each pressed key's KeyboardKey.
        /// </summary>
        private Key bigKey;
        /// <summary>
        /// True from a backspace press until any key release. While it is true, ResetBackspaceTimer
        /// leaves the repeat timer running.
        /// </summary>
        private Boolean isBackspaceOn;
        /// <summary>
        /// Cleared on release and checked by the delayed preview hide, so a key pressed within that
        /// delay keeps the preview visible.
        /// </summary>
        private Boolean isSomeKeyOn;
        /// <summary>
        /// Repeat ticks since backspace went down; after the eighth tick the repeat period drops
        /// from 200 ms to 100 ms.
        /// </summary>
        private int backspaceInvokeCount;
        private Timer backspaceTimer;
        /// <summary>
        /// Guards backspaceTimer, which a release on the UI thread and the timer's own ticks both
        /// dispose and null.
        /// </summary>
        private readonly Object backspaceTimerLock = new Object();
        /// <summary>
        /// The one-shot preview hide, held so it is not collected before it fires.
        /// </summary>
        private Timer timerHide;

        /// <summary>
        /// Row panels per layout id, built lazily by InitializeLayout and reused on every switch so
        /// keys are not recreated.
        /// </summary>
        private IDictionary<LayoutId, IList<StackPanel>> layouts;

        public Keyboard()
        {
            // Set before InitializeComponent so bindings created while the markup loads resolve
            // against the SIP singleton.
            DataContext = SIP.Instance;

            InitializeComponent();

            layouts = new Dictionary<LayoutId, IList<StackPanel>>();
        }

        /// <summary>
        /// On rotation the inactive layouts are refreshed here, and the active one through
        /// SIP.Instance.Update.
        /// </summary>
        public void Keyboard__OrientationChanged(object sender, OrientationChangedEventArgs e)
        {
            UpdateKeyboardLayouts(true);
            SIP.Instance.Update(true);
        }

        /// <summary>
        /// Builds one horizontal, centred StackPanel per KeyRow, with a Key per KeyboardKey, and
        /// wires each key's events to this control. The rows are stored under the layout id;
        /// layouts.Add throws on a repeated id, so each layout may be built only once.
        /// </summary>
        private void InitializeLayout(KeyboardLayout layout)
        {
            LayoutId layoutId = layout.Id;

            IList<StackPanel> rows = new List<StackPanel>();

            System.Text.RegularExpressions.Regex regex = new System.Text.RegularExpressions.Regex(@"\\[uU]([0-9A-F]{4})");
            foreach (KeyRow keyRow in layout.KeyRows)
            {
                StackPanel keysRow = new StackPanel();
                keysRow.Orientation = System.Windows.Controls.Orientation.Horizontal;
                keysRow.HorizontalAlignment = System.Windows.HorizontalAlignment.Center;
                rows.Add(keysRow);
                foreach (KeyboardKey keyboardKey in keyRow.Keys)
                {
                    try
                    {
                        Key key = new Key(keyboardKey);

                        keyboardKey.Text = regex.Replace(keyboardKey.Text, (match) => ((char)int.Parse(match.Value.Substring(2), System.Globalization.NumberStyles.HexNumber)).ToString());


                        key.KeyDown += new Key.KeyDownEventHandler(Key_KeyDown);
                        key.KeyUp += new Key.KeyDownEventHandler(Key_KeyUp);

                        // Exactly one of image and text is visible; the other is made fully
                        // transparent.
                        if (keyboardKey.HasImage)
                        {
                            key.image.Opacity = 1;
                            key.textBlock.Opacity = 0;
                        }
                        else
                        {
                            key.image.Opacity = 0;
                            key.textBlock.Opacity = 1;
                        }

                        keysRow.Children.Add(key);
                    }
                    catch (Exception)
                    {
                        throw;
                    }
                }
            }

            layout.Update(true);
            layouts.Add(layoutId, rows);
        }

        /// <summary>
        /// Builds and shows the rows of the active layout. Calling it again throws from
        /// layouts.Add, because the id is already cached.
        /// </summary>
        public void FirstInitialize()
        {
            KeyboardLayout layout = SIP.Instance.ActiveLayout;

            InitializeLayout(layout);

            foreach (StackPanel stackPanel in layouts[SIP.Instance.ActiveLayout.Id])
            {
                this.stackPanel.Children.Add(stackPanel);
            }
        }

        /// <summary>
        /// The preview is scaled 1.6 wide and 1.1 tall with swapped foreground and background
        /// brushes. It is disabled so it never takes input, and stays transparent until a key is
        /// pressed.
        /// </summary>
        public void InitializeKeyboard()
        {
            ScaleTransform transform = new ScaleTransform();
            bigKey = new Key();
            transform.ScaleX = 1.6;
            transform.ScaleY = 1.1;
            bigKey.RenderTransform = transform;
            bigKey.rectangle.StrokeThickness = 2;
            bigKey.rectangle.Fill = ApplicationGlobals.FgBrush;
            bigKey.textBlock.Foreground = ApplicationGlobals.BgBrush;
            bigKey.IsEnabled = false;
            bigKey.Opacity = 0;
            SIP.Instance.Update(true);

            this.canvas.Children.Add(bigKey);
        }

        /// <summary>
        /// The parameter is typed object but must hold a bool, since it is cast directly.
        /// </summary>
        private void UpdateKeyboardLayouts(object notifyUI)
        {
            foreach (KeyboardLayout layout in SIP.Instance.Layouts.Values)
            {
                if (layout != SIP.Instance.ActiveLayout)
                {
                    layout.Update((bool)notifyUI);
                }
            }
        }

        /// <summary>
        /// Disposes the repeat timer and clears the tick count, but only once isBackspaceOn is
        /// false. Every timer tick calls it, and while backspace is held it does nothing.
        /// </summary>
        private void ResetBackspaceTimer()
        {
            if (!isBackspaceOn)
            {
                if (backspaceTimer != null)
                {
                    // The second null check inside the lock keeps two callers that both passed the
                    // outer check from disposing the timer twice.
                    lock (backspaceTimerLock)
                    {
                        if (backspaceTimer != null)
                        {
                            backspaceTimer.Dispose();
                            backspaceTimer = null;
                        }
                    }
                }

                backspaceInvokeCount = 0;
            }
        }

        /// <summary>
        /// Timer callback for backspace repeat. Its state is the list {sender Key, KbdEventArgs}
        /// captured when the timer was created.
        /// </summary>
        private void RepeatBackspace(object stateInfo)
        {
            ResetBackspaceTimer();

            List<Object> args = (List<Object>)stateInfo;
            KbdEventArgs eventargs = (KbdEventArgs)args[1];

            backspaceInvokeCount++;

            // Ticks start after 200 ms and repeat every 200 ms, so the eighth tick, at about 1600
            // ms, switches to 100 ms for the rest of the hold.
            if (backspaceInvokeCount > 7)
            {
                // A release may have disposed the timer since this tick began.
                lock (backspaceTimerLock)
                {
                    if (backspaceTimer != null)
                        backspaceTimer.Change(100, 100);
                }
            }

            Key downKey = args[0] as Key;
            
            // This runs on a thread-pool thread, so the click sound and the repeated KeyUp event
            // are posted to the UI thread; a tick still queued there when backspace is released
            // does neither.
            Dispatcher.BeginInvoke(() => { if (isBackspaceOn) downKey.PlaySound(); });
            Dispatcher.BeginInvoke(() => { if (isBackspaceOn) KeyUp(downKey, eventargs); });
            
        }

        /// <summary>
        /// Shows the preview for ordinary keys. On the first press of backspace it also raises
        /// KeyUp at once and starts the repeat timer.
        /// </summary>
        private void Key_KeyDown(object sender, KbdEventArgs e)
        {
            Key downKey = sender as Key;
            isSomeKeyOn = true;

            KeyboardKey downKeyboardKey = downKey.DataContext as KeyboardKey;
            // Keys that SIP reports as special get no preview.
            if ((downKey != null) && (downKeyboardKey != null) && !SIP.Instance.IsSpecialKey(downKeyboardKey))
            {
                GeneralTransform gf = downKey.TransformToVisual(canvas);
                Point p = gf.Transform(new Point(0, 0));

                bigKey.DataContext = downKeyboardKey;
                // For a preview the size of the key, the 1.6 horizontal scale adds 0.6 of a width,
                // so moving left by 0.3 width keeps it centred. A key at X 100 and 50 wide gives
                // left 85, scaled width 80 and centre 125, the same as the key. Raising it by one
                // height plus 0.1 puts its bottom edge, after the 1.1 scale, at the key's top.
                Canvas.SetLeft(bigKey, p.X - downKey.Width * 0.3);
                Canvas.SetTop(bigKey, p.Y - downKey.ActualHeight - downKey.Height * 0.1);
                bigKey.Opacity = 1;
            }
            if (SIP.Instance.IsBackspace(downKeyboardKey))
            {
                // This flag keeps a second KeyDown during the hold from starting another timer.
                if (!isBackspaceOn)
                {
                    isBackspaceOn = true;
                    backspaceInvokeCount = 0;

                    backspaceTimer = new Timer(new TimerCallback(RepeatBackspace), new List<Object> { sender, e }, 200, 200);
                    if (KeyUp != null)
                        KeyUp(sender, e);
                }
            }
        }

        /// <summary>
        /// One-shot callback 50 ms after a release. It leaves the preview visible if another key
        /// went down in the meantime.
        /// </summary>
        private void HideBigKey(object stateInfo)
        {
            if ((bigKey != null) && !isSomeKeyOn)
                Dispatcher.BeginInvoke(() => { bigKey.Opacity = 0; });
        }

        /// <summary>
        /// Schedules the preview hide and handles layout keys itself. Other keys are forwarded
        /// through KeyUp, except BACKSPACE_CODE; then any backspace repeat is stopped.
        /// </summary>
        private void Key_KeyUp(object sender, KbdEventArgs e)
        {
            
            isSomeKeyOn = false;

            timerHide = new Timer(new TimerCallback(HideBigKey), null, 50, Timeout.Infinite);

            if (e != null)
            {
                // Shift toggles between Small and Capital and records IsShiftOn. SYM leaves either
                // symbol layout for Capital or Small, according to IsShiftOn, and otherwise opens
                // Symbols1. SYM2 switches Symbols1 to Symbols2 and any other layout to Symbols1.
                if (e.PlatformkeyCode == SHIFT_CODE || e.PlatformkeyCode == SYM_CODE || e.PlatformkeyCode == SYM2_CODE)
                {
                    switch (e.PlatformkeyCode)
                    {
                        case SHIFT_CODE: // SHIFT
                            if (SIP.Instance.ActiveLayout.Id == LayoutId.Capital)
                            {
                                SIP.Instance.SwitchLayout(LayoutId.Small);
                                SIP.Instance.IsShiftOn = false;
                            }
                            else
                            {
                                SIP.Instance.SwitchLayout(LayoutId.Capital);
                                SIP.Instance.IsShiftOn = true;
                            }
                            break;
                        case SYM_CODE: // SYM
                            if ((SIP.Instance.ActiveLayout.Id == LayoutId.Symbols1)
                                || (SIP.Instance.ActiveLayout.Id == LayoutId.Symbols2))
                            {
                                if (SIP.Instance.IsShiftOn)
                                    SIP.Instance.SwitchLayout(LayoutId.Capital);
                                else
                                    SIP.Instance.SwitchLayout(LayoutId.Small);
                            }
                            else
                            {
                                SIP.Instance.SwitchLayout(LayoutId.Symbols1);
                            }
                            break;
                        case SYM2_CODE: // SYM2
                            if (SIP.Instance.ActiveLayout.Id == LayoutId.Symbols1)
                            {
                                SIP.Instance.SwitchLayout(LayoutId.Symbols2);
                            }
                            else
                            {
                                SIP.Instance.SwitchLayout(LayoutId.Symbols1);
                            }
                            break;
                    }

                    // The row swap is posted to the UI thread and runs after this handler returns.
                    Dispatcher.BeginInvoke(() => { SwitchKeyboardKeys(); });
                    
                    e.Handled = true;
                }
                else if (e.PlatformkeyCode == BACKSPACE_CODE)
                {
                    // Releases with BACKSPACE_CODE are not forwarded. For the key SIP treats as
                    // backspace, KeyUp was already raised on press and by the repeat timer.
                    e.Handled = true;
                }
                
                if( !e.Handled )
                    KeyUp(sender, e);
            }

            // Any release ends backspace repeat. The flag must be cleared first, or
            // ResetBackspaceTimer would keep the timer.
            isBackspaceOn = false;
            ResetBackspaceTimer();
        }

        /// <summary>
        /// Makes stackPanel show the active layout's rows, building them on first use. It first
        /// grows or shrinks the child count to match, then puts each cached row in place. With 4
        /// rows shown and 3 new ones, one child is removed from the end and the remaining three are
        /// replaced.
        /// </summary>
        private void SwitchKeyboardKeys()
        {
            try
            {

            if (!layouts.ContainsKey(SIP.Instance.ActiveLayout.Id))
            {
                InitializeLayout(SIP.Instance.ActiveLayout);
            }
            IList<StackPanel> newRows = layouts[SIP.Instance.ActiveLayout.Id];
            while (newRows.Count > stackPanel.Children.Count)
            {
                int numberOfEntriesToAdd = newRows.Count - stackPanel.Children.Count;
                for (int i = 0; i < numberOfEntriesToAdd; i++)
                {
                    // Index Children.Count is always the next missing row, since each Add raises
                    // the count by one.
                    stackPanel.Children.Add(newRows[stackPanel.Children.Count]);
                }
            }

            while (newRows.Count < stackPanel.Children.Count)
            {
                int numberOfEntriesToRemove = stackPanel.Children.Count - newRows.Count;
                for (int i = 0; i < numberOfEntriesToRemove; i++)
                {
                    stackPanel.Children.RemoveAt(stackPanel.Children.Count - 1);
                }
            }
            
            for (int row = 0; row < stackPanel.Children.Count; row++)
            {
                stackPanel.Children[row] = newRows[row];
            }


            }
            catch (Exception)
            {
                throw;
            }

        }

        public void Show()
        {
            SIP.Instance.Show();
            // A negative Height moves the keyboard up by its own height, the reverse of the offset
            // used by Dismiss and Hide.
            SlideKeyFrame.Value = -Height;
            KeyboardSlide.Begin();
            KeyboardShow(this, null);
        }

        /// <summary>
        /// Slides the keyboard down, and when that finishes KeyboardSlide_SlideUp slides it up
        /// again, so the keyboard is briefly hidden and then shown.
        /// </summary>
        public void Hide()
        {
            SlideKeyFrame.Value = Height;
            KeyboardHide(this, null);
            KeyboardSlide.Completed += KeyboardSlide_SlideUp;
            KeyboardSlide.Begin();
        }

        /// <summary>
        /// Detaches itself before restarting the storyboard, so the upward slide's completion does
        /// not start another cycle.
        /// </summary>
        private void KeyboardSlide_SlideUp(object sender, EventArgs e)
        {
            SIP.Instance.Show();
            SlideKeyFrame.Value = -Height;
            KeyboardSlide.Completed -= KeyboardSlide_SlideUp;
            KeyboardSlide.Begin();
            KeyboardShow(this, null);
        }
    }
}
