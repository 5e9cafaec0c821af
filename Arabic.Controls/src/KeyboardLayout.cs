/*
 * Holds one keyboard layout as its id and its list of key rows, as SIP builds them from the Layout
 * XML. Its size is worked out from the rows on every read: the width from the first row and the
 * height as the sum of all rows. Update passes a resize request on to every row.
 */
namespace Arabic.Controls
{
    using System.Collections.Generic;
    using System.ComponentModel;

    /// <summary>
    /// details the keyboard layout 
    /// </summary>
    internal class KeyboardLayout : INotifyPropertyChanged
    {
        /// <summary>
        /// Gets a list of the keys 
        /// </summary>
        internal IList<KeyRow> KeyRows { get; private set; }

        /// <summary>
        /// Gets the current layout Id 
        /// </summary>
        public LayoutId Id
        {
            get;
            private set;
        }

        /// <summary>
        /// Gets the width of the layout 
        /// </summary>
        public double Width
        {
            get
            {
                // The first row's width stands for the whole layout; with no rows, or a null list,
                // the width is 0.
                if (this.KeyRows != null && this.KeyRows.Count > 0)
                {
                    return this.KeyRows[0].Width;
                }

                return 0;
            }
        }

        /// <summary>
        /// Gets the height of the layout 
        /// </summary>
        public double Height
        {
            get
            {
                double height = 0;
                // Unlike Width, this has no null check, so a null KeyRows throws here. For
                // example, rows of height 70, 70 and 60 give 200.
                foreach (KeyRow row in this.KeyRows)
                {
                    height += row.Height;
                }

                return height;
            }
        }

        /// <summary>
        /// Initializes a new instance of the KeyboardLayout class 
        /// </summary>
        /// <param name="Id">Layout Id</param>
        /// <param name="keyRows">A list of the keys in the layout (numbers and letters) </param>
        internal KeyboardLayout(LayoutId Id, IList<KeyRow> keyRows)
        {
            this.Id = Id;
            this.KeyRows = keyRows;
        }

        /// <summary>
        /// Resize / re-arrange the layout 
        /// </summary>
        /// <param name="orientationChanged">True if the orientation has been changed, false otherwise</param>
        public void Update(bool orientationChanged)
        {
            // Rows are updated in list order with the same flag; SIP reads Width and Height only
            // after this loop returns.
            foreach (KeyRow row in this.KeyRows)
            {
                row.Update(orientationChanged);
            }
        }

        /// <summary>
        /// Property changed event handler
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the PropertyChanged event for the given property.
        /// </summary>
        /// <param name="propertyName">The name of the property</param>
        private void RaisePropertyChange(string propertyName)
        {
            PropertyChangedEventHandler handler = this.PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
