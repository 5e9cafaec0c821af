/*
 * Holds the bindable state of one keyboard key: its label, key codes, font size, and a size and
 * content offsets that switch between a portrait set and a landscape set when Update runs. Each
 * setter raises PropertyChanged only when the value really changes, so the bound key view redraws
 * only what moved. A key with an image name loads a themed PNG from the assembly's embedded
 * resources, and SwitchColors flips that image between its black and white variants.
 */
using System;
using System.ComponentModel;
using System.Windows;

namespace Arabic.Controls
{
    public class KeyboardKey : INotifyPropertyChanged
    {
        private double width;
        private double height;
        private string imageName;
        private ForegroundColors foregroundColor;

        private double _imageOffset;
        private double _textOffset;

        private double horizontalWidth;
        private double horizontalHeight;
        private double verticalWidth;
        private double verticalHeight;

        #region Properties

        public string Text { get; set; }

        public KeyCode KeyCode { get; private set; }

        public int PlatformkeyCode { get; private set; }

        public double FontSize { get; private set; }

        public double ImageOffset
        {
            get
            {
                return _imageOffset;
            }
            set
            {
                if (_imageOffset == value)
                    return;

                _imageOffset = value;
                RaisePropertyChange("ImageOffset");
            }
        }

        public double TextOffset
        {
            get
            {
                return _textOffset;
            }
            set
            {
                if (_textOffset == value)
                    return;

                _textOffset = value;
                RaisePropertyChange("TextOffset");
            }
        }

        public bool HasImage { get { return !String.IsNullOrEmpty(imageName); } }

        /// <summary>
        /// Builds a new bitmap on every read instead of caching one, so each ImageSource
        /// notification makes the view load the variant for the current colour; an image name
        /// "back" on a dark theme reads "Arabic.Controls.Images.back_white.png". Returns null for
        /// text-only keys.
        /// </summary>
        public System.Windows.Media.ImageSource ImageSource
        {
            get
            {
                System.Windows.Media.Imaging.BitmapSource imgSource = null;
                
                if (HasImage)
                {
                    var imageFileName = string.Format("Arabic.Controls.Images.{0}_{1}.png", imageName, foregroundColor.ToString().ToLowerInvariant());
                    
                    imgSource = new System.Windows.Media.Imaging.BitmapImage();
                    var assembly = this.GetType().Assembly;
                    imgSource.SetSource(assembly.GetManifestResourceStream(imageFileName));
                }

                return imgSource;
            }
            // The value is ignored: any assignment, such as SwitchColors' null, only raises the
            // change notification that makes the binding read the getter again.
            private set { this.RaisePropertyChange("ImageSource"); }
        }

        public bool IsDarkButton { get { return true; } }

        #endregion

        #region Constructors

        public KeyboardKey(string text, string keyCode, int platformKeyCode, double width, double height, double fontSize, string imageName)
        {
            this.Text = text;
            // Parses the key code name case-insensitively; a name that matches no KeyCode member
            // makes Enum.Parse throw, so no key is built.
            KeyCode = ((KeyCode)Enum.Parse(typeof(KeyCode), keyCode, true));
            PlatformkeyCode = platformKeyCode;

            // Portrait sizes are the given ones, and landscape keys are 1.511 times as wide and
            // 0.72 times as tall, so a 48 by 80 key becomes about 72.5 by 57.6.
            verticalWidth = width;
            horizontalWidth = width * 1.511;

            verticalHeight = height;
            horizontalHeight = height * 0.72;

            FontSize = fontSize;
            this.imageName = imageName;

            // Applies the size for the current orientation at once, so a new key is sized
            // correctly before it is first shown.
            Update();

            // The image colour matches the theme's foreground: white art on a dark theme, black on
            // a light one.
            if (ApplicationGlobals.IsDarkTheme)
                foregroundColor = ForegroundColors.White;
            else foregroundColor = ForegroundColors.Black;
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Must be called again after ApplicationGlobals.Orientation changes; in portrait, where
        /// keys are taller, the label and icon sit further down.
        /// </summary>
        public void Update()
        {
            if (ApplicationGlobals.IsLandscape)
            {
                Width = horizontalWidth;
                Height = horizontalHeight;
                ImageOffset = 2;
                TextOffset = 8;
            }
            else
            {
                Width = verticalWidth;
                Height = verticalHeight;
                ImageOffset = 12;
                TextOffset = 18;
            }
        }

        public void SwitchColors()
        { 
            if (!HasImage) 
                return; 
             
            // The new colour is stored before ImageSource is touched, because the notification
            // makes the getter build its file name from it.
            switch (foregroundColor) 
            { 
                case ForegroundColors.Black: 
                    foregroundColor = ForegroundColors.White; 
                    ImageSource = null; 
                    return; 
                case ForegroundColors.White: 
                    foregroundColor = ForegroundColors.Black; 
                    ImageSource = null; 
                    return; 
            } 
        }

        #endregion

        #region INotifyPropertyChanged Members

        void RaisePropertyChange(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion

        public double Width
        {
            get { return width; }
            set
            {
                if (width == value)
                    return;

                width = value;
                RaisePropertyChange("Width");
            }
        }

        public double Height
        {
            get { return height; }
            set
            {
                if (height == value)
                    return;

                height = value;
                RaisePropertyChange("Height");
            }
        }
    }
}
