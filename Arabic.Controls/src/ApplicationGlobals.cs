/*
 * Keeps app-wide layout and theme values in statics: the current page orientation and the keyboard
 * area size derived from it, plus brushes and colours taken from fixed values or from the phone's
 * theme resources. Orientation is set through the shared Instance. Key models read IsLandscape and
 * IsDarkTheme when they size and colour themselves, so the orientation must be set before keys are
 * updated for it.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using Microsoft.Phone.Controls;


namespace Arabic.Controls
{
    public class ApplicationGlobals : INotifyPropertyChanged
    {
        #region Static Properties

        /// <summary>
        /// The Orientation setter is an instance member, so callers go through this shared object
        /// even though the stored value is static.
        /// </summary>
        public static ApplicationGlobals Instance = new ApplicationGlobals();

        /// <summary>
        /// Heights reserved for the application bar; Orientation subtracts the portrait value or
        /// the left landscape value from the 800 by 480 screen.
        /// </summary>
        public static double AppBarLengthPortraitHeight = 60;
        public static double AppBarLengthLandscapeLeftHeight = 90;
        public static double AppBarLengthLandscapeRightHeight = 70;

        private static StorageHelper storageHelper = new StorageHelper();
        public static StorageHelper ApplicationPersistedSettings
        {
            get 
            {
                return storageHelper;
            }
        }
        #endregion

        #region Properties

        private static PageOrientation orientation;
        public PageOrientation Orientation
        {
            get { return orientation; }
            // Both landscape directions give 800 - 90 = 710 wide by 480 high; portrait gives 480
            // wide by 800 - 60 = 740 high.
            set
            {
                orientation = value;

                if (IsLandscape)
                {
                    Width = 800.0 - AppBarLengthLandscapeLeftHeight;
                    Height = 480;
                }
                else
                {
                    Width = 480.0;
                    Height = 800.0 - AppBarLengthPortraitHeight;
                }
            }
        }
        public static double Width { get; private set; }

        public static double Height { get; private set; }

        /// <summary>
        /// TextboxColor is a property, so this brush gets its opaque grey (210, 210, 210) when the
        /// static fields are set up.
        /// </summary>
        static readonly System.Windows.Media.Brush textboxBrush = new System.Windows.Media.SolidColorBrush(TextboxColor);

        /// <summary>
        /// Read from the application resources on every call, so it follows the current theme.
        /// </summary>
        internal static System.Windows.Media.Brush BgBrush
        {
            get
            {
                return (System.Windows.Media.Brush)
                       Application.Current.Resources["PhoneBackgroundBrush"];
            }
        }

        internal static System.Windows.Media.Brush FgBrush
        {
            get
            {
                return (System.Windows.Media.Brush)
                       Application.Current.Resources["PhoneForegroundBrush"];
            }
        }

        public static System.Windows.Media.Brush TextboxBrush
        {
            get { return textboxBrush; }
        }

        public static System.Windows.Media.Color TextboxColor
        {
            get { return Color.FromArgb(255, 210, 210, 210); }
        }

        static readonly System.Windows.Media.Brush textboxEditBrush = new System.Windows.Media.SolidColorBrush(TextBoxEditColor);

        public static System.Windows.Media.Brush TextboxEditBrush
        {
            get 
            { 
                return textboxEditBrush; 
            }
        }

        public static System.Windows.Media.Color TextBoxEditColor
        {
            get
            {
                return Color.FromArgb(255, 255, 255, 255);
            }
        }

        /// <summary>
        /// True when the theme's PhoneDarkThemeVisibility resource is Visible.
        /// </summary>
        public static bool IsDarkTheme
        {
            get
            {
                return ((Visibility)Application.Current.Resources["PhoneDarkThemeVisibility"]) == Visibility.Visible;
            }
        }

        /// <summary>
        /// Every other orientation, including the default before Orientation is first set, counts
        /// as portrait.
        /// </summary>
        public static bool IsLandscape
        {
            get
            {
                return orientation == PageOrientation.LandscapeRight || orientation == PageOrientation.LandscapeLeft;
            }
        }

        #endregion

        #region INotifyPropertyChanged Implementation

        void RaisePropertyChange(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        public event PropertyChangedEventHandler PropertyChanged;

        #endregion
    }
}
