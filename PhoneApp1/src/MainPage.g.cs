using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media.Animation;
using System.Windows.Shapes;
using Microsoft.Phone.Controls;

namespace PhoneApp1 {
    public partial class MainPage : Microsoft.Phone.Controls.PhoneApplicationPage {
        
        public MainPage() {
            InitializeComponent();
            Arabic.Controls.ApplicationGlobals.Instance.Orientation = Orientation;            
                        
            keyboard.FirstInitialize();
            lblUserName.Text = "أسم المستخدم";
            lblPassword.Text = "كلمة المرور";
        }
        void Scroll(double value)
        {
            SlideKeyFrame.Value = value;
            ScrollTextStoryboard.Begin();

        }
        void keyboard_KeyboardShow(object sender, EventArgs e)
        {
            Scroll(keyboard.Height);
        }

        void textBlock_GotFocus(object sender, EventArgs e)
        {
            textBlock.FocusText();
            rTLTextBox1.Defocus();            
        }
        void rTLTextBox1_GotFocus(object sender, EventArgs e)
        {
            rTLTextBox1.FocusText();
            textBlock.Defocus();
        }
        void keyboard_KeyboardHide(object sender, EventArgs e)
        {
            Scroll(0);
            textBlock.Defocus();
            rTLTextBox1.Defocus();
        }        

        private void PhoneApplicationPage_Loaded(object sender, RoutedEventArgs e)
        {
            // Loaded comes again each time the page is shown; the page is set up only the first time.
            if (arabicShape != null)
                return;
            keyboard.InitializeKeyboard();
            keyboard.KeyboardHide += new EventHandler(keyboard_KeyboardHide);
            keyboard.KeyboardShow += new EventHandler(keyboard_KeyboardShow);
            textBlock.GotFocus += new RoutedEventHandler(textBlock_GotFocus);
            rTLTextBox1.GotFocus += new RoutedEventHandler(rTLTextBox1_GotFocus);
            textBlock.SetKeyboard(keyboard);
            rTLTextBox1.SetKeyboard(keyboard);
            UpdateTextLayout();
            arabicShape = new Arabic.Controls.ArabicShape();
            listBox1.Items.Add("إختبار عربي");
            listBox1.Items.Add(arabicShape.DisplayArabic("إختبار عربي"));
            btnClose.Content= arabicShape.DisplayArabic("دخول");
        }

        private void PhoneApplicationPage_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            if (Arabic.Controls.SIP.Instance.Visible && (e.GetPosition(keyboard).Y < 0))
            {
                e.Handled = true;
                keyboard.Dismiss();
            }
        }
        void UpdateTextLayout()
        {
            textBlock.Update();
            rTLTextBox1.Update();
        }

        private void PhoneApplicationPage_BackKeyPress(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (Arabic.Controls.SIP.Instance.Visible)
            {
                e.Cancel = true;
                keyboard.Dismiss();
            }
            else if (NavigationService.CanGoBack)
            {
                // Cancelled, so the phone does not go back a second time; on the first page the
                // back key is left to the phone, which ends the app.
                e.Cancel = true;
                NavigationService.GoBack();
            }
        }


        Arabic.Controls.ArabicShape arabicShape;

        internal System.Windows.Controls.Grid grid1;
        
        internal System.Windows.Media.Animation.Storyboard ScrollTextStoryboard;
        
        internal System.Windows.Media.Animation.DoubleAnimationUsingKeyFrames ScrollTextAnimation;
        
        internal System.Windows.Media.Animation.SplineDoubleKeyFrame SlideKeyFrameBegin;
        
        internal System.Windows.Media.Animation.SplineDoubleKeyFrame SlideKeyFrame;
        
        internal System.Windows.Shapes.Rectangle PaddingRectangle;
        
        internal Arabic.Controls.Keyboard keyboard;
        
        internal Arabic.Controls.RTLTextBox rTLTextBox1;
        
        internal Arabic.Controls.RTLTextBox textBlock;
        
        internal Arabic.Controls.RTLTextBlock lblUserName;
        
        internal Arabic.Controls.RTLTextBlock lblPassword;
        
        internal System.Windows.Controls.Button btnlogin;
        
        internal System.Windows.Controls.Button btnClose;
        
        internal System.Windows.Controls.ListBox listBox1;
        
        private bool _contentLoaded;
        
        /// <summary>
        /// InitializeComponent
        /// </summary>
        [System.Diagnostics.DebuggerNonUserCodeAttribute()]
        [System.CodeDom.Compiler.GeneratedCodeAttribute("System.Windows", "4.0.0.0")]
        public void InitializeComponent() {
            if (_contentLoaded) {
                return;
            }
            _contentLoaded = true;
            System.Windows.Application.LoadComponent(this, new System.Uri("/PhoneApp1;component/MainPage.xaml", System.UriKind.Relative));
            this.grid1 = ((System.Windows.Controls.Grid)(this.FindName("grid1")));
            this.ScrollTextStoryboard = ((System.Windows.Media.Animation.Storyboard)(this.FindName("ScrollTextStoryboard")));
            this.ScrollTextAnimation = ((System.Windows.Media.Animation.DoubleAnimationUsingKeyFrames)(this.FindName("ScrollTextAnimation")));
            this.SlideKeyFrameBegin = ((System.Windows.Media.Animation.SplineDoubleKeyFrame)(this.FindName("SlideKeyFrameBegin")));
            this.SlideKeyFrame = ((System.Windows.Media.Animation.SplineDoubleKeyFrame)(this.FindName("SlideKeyFrame")));
            this.PaddingRectangle = ((System.Windows.Shapes.Rectangle)(this.FindName("PaddingRectangle")));
            this.keyboard = ((Arabic.Controls.Keyboard)(this.FindName("keyboard")));
            this.rTLTextBox1 = ((Arabic.Controls.RTLTextBox)(this.FindName("rTLTextBox1")));
            this.textBlock = ((Arabic.Controls.RTLTextBox)(this.FindName("textBlock")));
            this.lblUserName = ((Arabic.Controls.RTLTextBlock)(this.FindName("lblUserName")));
            this.lblPassword = ((Arabic.Controls.RTLTextBlock)(this.FindName("lblPassword")));
            this.btnlogin = ((System.Windows.Controls.Button)(this.FindName("btnlogin")));
            this.btnClose = ((System.Windows.Controls.Button)(this.FindName("btnClose")));
            this.listBox1 = ((System.Windows.Controls.ListBox)(this.FindName("listBox1")));
        }
    }
}
