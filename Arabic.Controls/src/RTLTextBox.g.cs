namespace Arabic.Controls {
    public partial class RTLTextBox : System.Windows.Controls.UserControl {
        
        internal System.Windows.Media.Animation.Storyboard BlinkCursorStoryboard;
        
        internal System.Windows.Controls.Border border;
        
        internal Arabic.Controls.RTLTextBlock internalTextBlock;
        
        internal System.Windows.Shapes.Rectangle Cursor;
        
        internal System.Windows.Media.TranslateTransform cursorPositionTransform;
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/Arabic.Controls;component/RTLTextBox.xaml", System.UriKind.Relative));
            this.BlinkCursorStoryboard = ((System.Windows.Media.Animation.Storyboard)(this.FindName("BlinkCursorStoryboard")));
            this.border = ((System.Windows.Controls.Border)(this.FindName("border")));
            this.internalTextBlock = ((Arabic.Controls.RTLTextBlock)(this.FindName("internalTextBlock")));
            this.Cursor = ((System.Windows.Shapes.Rectangle)(this.FindName("Cursor")));
            this.cursorPositionTransform = ((System.Windows.Media.TranslateTransform)(this.FindName("cursorPositionTransform")));
        }
    }
}
