namespace Arabic.Controls {
    public partial class Key : System.Windows.Controls.UserControl {
        
        internal System.Windows.Controls.MediaElement me;
        
        internal System.Windows.Shapes.Rectangle rectangle;
        
        internal System.Windows.Controls.TextBlock textBlock;
        
        internal System.Windows.Controls.Image image;
        
        internal System.Windows.Controls.Button button;
        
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
            System.Windows.Application.LoadComponent(this, new System.Uri("/Arabic.Controls;component/Key.xaml", System.UriKind.Relative));
            this.me = ((System.Windows.Controls.MediaElement)(this.FindName("me")));
            this.rectangle = ((System.Windows.Shapes.Rectangle)(this.FindName("rectangle")));
            this.textBlock = ((System.Windows.Controls.TextBlock)(this.FindName("textBlock")));
            this.image = ((System.Windows.Controls.Image)(this.FindName("image")));
            this.button = ((System.Windows.Controls.Button)(this.FindName("button")));
        }
    }
}
