/*
 * Groups the keys of one keyboard row and exposes the row's size for binding: the width is the sum
 * of its keys' widths, the height that of its first key.
 */
using System.Collections.Generic;
using System.ComponentModel;

namespace Arabic.Controls
{
    class KeyRow : INotifyPropertyChanged
    {
        #region Private Data Members

        double _width;

        #endregion

        #region Properties

        internal IList<KeyboardKey> Keys { get; private set; }

        internal double Height
        {
            get
            {
                // An empty row reports height 0.
                if (Keys.Count > 0)
                    return Keys[0].Height;
                return 0;
            }
        }

        internal double Width
        {
            get
            {
                return _width;
            }
        }

        #endregion

        #region Public Methods

        internal KeyRow()
        {
            Keys = new List<KeyboardKey>();
        }

        /// <summary>
        /// Does nothing unless the orientation changed; then it resizes every key and re-sums, so
        /// three keys 48 wide give 144 in portrait and about 217.6 in landscape.
        /// </summary>
        internal void Update(bool orientationChanged)
        {
            if (orientationChanged)
            {
                _width = 0;
                foreach (KeyboardKey key in Keys)
                {
                    key.Update();
                    _width += key.Width;
                }

                RaisePropertyChange("Width");
                RaisePropertyChange("Height");
            }
        }

        #endregion

        #region INotifyPropertyChanged Members

        public event PropertyChangedEventHandler PropertyChanged;

        void RaisePropertyChange(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
    }
}
