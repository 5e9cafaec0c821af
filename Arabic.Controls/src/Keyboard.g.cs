namespace Arabic.Controls {
    public partial class Keyboard : System.Windows.Controls.UserControl {
        
        internal System.Windows.Media.Animation.Storyboard KeyboardSlide;
        
        internal System.Windows.Media.Animation.SplineDoubleKeyFrame SlideKeyFrame;
        
        internal System.Windows.Media.TranslateTransform keyboardTransform;
        
        internal System.Windows.Controls.StackPanel stackPanel;
        
        internal System.Windows.Controls.Canvas canvas;
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/Arabic.Controls;component/Keyboard.xaml", System.UriKind.Relative));
            this.KeyboardSlide = ((System.Windows.Media.Animation.Storyboard)(this.FindName("KeyboardSlide")));
            this.SlideKeyFrame = ((System.Windows.Media.Animation.SplineDoubleKeyFrame)(this.FindName("SlideKeyFrame")));
            this.keyboardTransform = ((System.Windows.Media.TranslateTransform)(this.FindName("keyboardTransform")));
            this.stackPanel = ((System.Windows.Controls.StackPanel)(this.FindName("stackPanel")));
            this.canvas = ((System.Windows.Controls.Canvas)(this.FindName("canvas")));
        }
    }
}
