/*
 * Displays typed text in a box with a blinking cursor, whose x position comes from the rendered
 * text width and the flow direction. The cursor moves rightward for left-to-right text and
 * leftward for right-to-left. While focused, the box subscribes to the shared Keyboard's KeyUp
 * event and appends each translated key code to internalTextBlock; Defocus unsubscribes and
 * restores the idle look. SetKeyboard must be called before FocusText or a tap, since both use the
 * keyboard. The text is held as a SuperString, which Serialize writes to isolated storage as XML
 * and DeSerialize reads back once, deleting the file.
 */
using System;
using System.IO;
using System.IO.IsolatedStorage;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Xml.Serialization;
using System.Xml.Linq;
using Arabic.Utils;


namespace Arabic.Controls
{
    public partial class RTLTextBox : UserControl
    {
        private static Brush blackBrush = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));

        private Keyboard keyboard;
        /// <summary>
        /// +1 for left-to-right and -1 for right-to-left. Set by InitializeCurser, it multiplies
        /// the text width when the cursor is placed.
        /// </summary>
        private int direction;
        public bool Focused { get; private set; }

        public void SetKeyboard(Keyboard kbd)
        {
            keyboard = kbd;
        }

		/// <summary>
		/// Creates or overwrites fileName in the application's isolated store with the XML form of
		/// the current SuperString.
		/// </summary>
		public void Serialize(string fileName)
        {
			using (IsolatedStorageFile IFile = IsolatedStorageFile.GetUserStoreForApplication())
			{
                XmlSerializer x = new XmlSerializer(typeof(SuperString));

				using (IsolatedStorageFileStream FStream = IFile.CreateFile(fileName))
                {
                    x.Serialize(FStream, internalTextBlock.InternalText);
                }
                XDocument doc;
				using (IsolatedStorageFileStream FStream = IFile.OpenFile(fileName, FileMode.Open))
                {
                    doc = XDocument.Load(FStream);
                }
            }
        }

		/// <summary>
		/// Restores the text from fileName, then deletes the file, so each save can be restored
		/// only once. A missing file gives empty text, and an unreadable one is replaced by an
		/// empty SuperString before the file is removed. Storage errors are caught and leave the
		/// text as it was.
		/// </summary>
		public void DeSerialize(String fileName)
        {
            try
            {
				using (IsolatedStorageFile IFile = IsolatedStorageFile.GetUserStoreForApplication())
				{
					if (IFile.FileExists(fileName))
					{
						XmlSerializer x = new XmlSerializer(typeof(SuperString));

						using (IsolatedStorageFileStream FStream = IFile.OpenFile(fileName, FileMode.Open))
						{
							try
							{
                                internalTextBlock.InternalText = (SuperString)x.Deserialize(FStream);
                            
                                internalTextBlock.InternalText.FixString();
                            }
                            catch (Exception)
                            {
                                internalTextBlock.InternalText = new SuperString();
                            }
						}
						IFile.DeleteFile(fileName);
					}
					else
                    {
                        internalTextBlock.InternalText = new SuperString();
                    }

                }
            }
            catch (Exception)
            {

            }
        }

        /// <summary>
        /// Gives the left edge for left-to-right text and 72 in from the right for right-to-left;
        /// for example, Width 400 in right-to-left gives 328.
        /// </summary>
        private Double CursorStartPositionX
        {
            get
            {
                if (FlowDirection == Arabic.Utils.FlowDirection.LeftToRight)
                {
                    return 20;
                }
                else
                {
                    return base.Width - 72;
                }
            }
        }

        /// <summary>
        /// Subscribes to the keyboard, so keyboard must already be set. Each call adds another
        /// handler, so calls should alternate with Defocus, or every key would be appended more
        /// than once.
        /// </summary>
        public void FocusText()
        {
            keyboard.KeyUp += new Key.KeyDownEventHandler(Key_KeyUp);

            Focused = true;

            border.BorderThickness = new Thickness(1);
            border.Background = ApplicationGlobals.TextboxEditBrush;

            internalTextBlock.Foreground = new SolidColorBrush(ForegroundColor);
            internalTextBlock.LayoutRoot.Background = ApplicationGlobals.TextboxEditBrush;

            BlinkCursorStoryboard.Begin();

            Update();
        }

        /// <summary>
        /// The null check lets this run from UserControl_Loaded before SetKeyboard. The translucent
        /// black foreground marks the idle state.
        /// </summary>
        public void Defocus()
        {
            Focused = false;

            if (keyboard != null)
            {
                keyboard.KeyUp -= Key_KeyUp;
            }

            border.BorderThickness = new Thickness(0);
            border.Background = ApplicationGlobals.TextboxBrush;

            internalTextBlock.LayoutRoot.Background = ApplicationGlobals.TextboxBrush;
            internalTextBlock.Foreground = new SolidColorBrush(Color.FromArgb( 150,0, 0, 0));

            BlinkCursorStoryboard.Stop();

            Update();
        }

        public RTLTextBox()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Defaults to true; when it is false, Key_KeyUp drops key code 13.
        /// </summary>
        public static readonly DependencyProperty AcceptsReturnProperty =
            DependencyProperty.Register(
                "AcceptsReturn",
                typeof(bool),
                typeof(RTLTextBox), // The type of the owner
                new PropertyMetadata(true));

        public bool AcceptsReturn
        {
            get { return (bool)GetValue(AcceptsReturnProperty); }
            set { SetValue(AcceptsReturnProperty, value); }
        }

        /// <summary>
        /// Set to FontSize on load and used for the cursor's vertical offset.
        /// </summary>
        public static readonly DependencyProperty CursorHeightProperty =
            DependencyProperty.Register(
                "CursorHeight",
                typeof(Double),
                typeof(RTLTextBox), // The type of the owner
                null);

        public double CursorHeight
        {
            get { return (double)GetValue(CursorHeightProperty); }
            set { SetValue(CursorHeightProperty, value); }
        }

        /// <summary>
        /// Arabic.Utils.FlowDirection, separate from the framework property of the same name, and
        /// defaulting to right-to-left. It picks the cursor's start and direction and is copied to
        /// internalTextBlock on load.
        /// </summary>
        public static readonly DependencyProperty FlowDirectionProperty =
            DependencyProperty.Register(
               "FlowDirection",
               typeof(Arabic.Utils.FlowDirection),
               typeof(RTLTextBox), // The type of the owner
               new PropertyMetadata(Arabic.Utils.FlowDirection.RightToLeft));

        public Arabic.Utils.FlowDirection FlowDirection
        {
            get { return (Arabic.Utils.FlowDirection)GetValue(FlowDirectionProperty); }
            set { SetValue(FlowDirectionProperty, value); }
        }

        public static readonly DependencyProperty ForegroundColorProperty =
            DependencyProperty.Register(
                "ForegroundColor",
                typeof(Color),
                typeof(RTLTextBox), // The type of the owner
                null);

        public Color ForegroundColor
        {
            get { return (Color)GetValue(ForegroundColorProperty); }
            set { SetValue(ForegroundColorProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register(
                "Text",
                typeof(String),
                typeof(RTLTextBox), // The type of the owner
                new PropertyMetadata(new PropertyChangedCallback(OnTextPropertyChanged)));

        public String Text
        {
            get { return (string)GetValue(TextProperty); }
            set
            {
                SetValue(TextProperty, value);
            }
        }

        /// <summary>
        /// Appends the translated text of each released key and moves the cursor by the new
        /// rendered width. A null event is ignored.
        /// </summary>
        public void Key_KeyUp(object sender, KbdEventArgs e)
        {
            if (e != null)
            {
                if ((e.PlatformkeyCode == 13) && !AcceptsReturn)
                    return;

                String targetString = KeyCodeHelper.Translate(e.PlatformkeyCode);

                internalTextBlock.Text += targetString;

                // For example, right-to-left with start 328 and text 100 wide puts the cursor at
                // 228.
                cursorPositionTransform.X = CursorStartPositionX + direction * internalTextBlock.CurrentTextBlock.ActualWidth;
            }
        }

        public String RawText
        {
            get
            {
                if (FlowDirection == Arabic.Utils.FlowDirection.RightToLeft)
                    return internalTextBlock.InternalText;
                else
                    return internalTextBlock.InternalText;
            }
            set
            {
                internalTextBlock.InternalText = value;
            }
        }

        /// <summary>
        /// Refreshes the shown text from InternalText.DisplayText and realigns the cursor.
        /// FocusText and Defocus call it after changing styles.
        /// </summary>
        public void Update()
        {
            internalTextBlock.Text = internalTextBlock.InternalText.DisplayText;

            cursorPositionTransform.X = CursorStartPositionX + direction * internalTextBlock.CurrentTextBlock.ActualWidth;
        }

        /// <summary>
        /// Must run after CursorHeight is set, since the y offset uses it: FontSize 24 gives a Y of
        /// -34.
        /// </summary>
        private void InitializeCurser()
        {
            direction = (FlowDirection == Arabic.Utils.FlowDirection.LeftToRight) ? 1 : -1;

            cursorPositionTransform.X = CursorStartPositionX;
            cursorPositionTransform.Y = -1.0 * CursorHeight - 10;
        }

        /// <summary>
        /// Order matters: CursorHeight and the flow direction are set before the cursor is placed.
        /// Defocus runs last, leaving the box in its idle look with no keyboard handler.
        /// </summary>
        private void UserControl_Loaded(object sender, RoutedEventArgs e)
        {
            Cursor.DataContext = this;
            CursorHeight = FontSize;
            ForegroundColor = Color.FromArgb(255, 0, 0, 0);

            internalTextBlock.FlowDirection = FlowDirection;

            InitializeCurser();
            InitializeInternalText();

            this.Update();

            Defocus();
        }

        private void InitializeInternalText()
        {
            // The text area is 94 narrower than the control, for example 306 for a width of 400.
            internalTextBlock.Width = base.Width - 94;
            internalTextBlock.MaxWidth = base.MaxWidth;
        }

        private static void OnTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            
        }

        /// <summary>
        /// A tap on the box shows the keyboard only when the SIP is hidden. Marking the event
        /// handled stops the tap from reaching parent handlers.
        /// </summary>
        private void UserControl_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {

            if (!SIP.Instance.Visible && (sender == this))
            {
                keyboard.Show();
            }
            
            e.Handled = true;
        }

        /// <summary>
        /// The cursor start and the text width both depend on Width, so both are recomputed before
        /// realigning.
        /// </summary>
        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            InitializeCurser();
            InitializeInternalText();

            Update();
        }
    }
}
