/*
 * Keeps one shared keyboard state object, built the first time the class is touched. The static
 * constructor loads the embedded Keyboard.xml resource, turns each Layout element into a
 * KeyboardLayout of key rows, and makes the first one active. Callers read ActiveLayout and change
 * it with SwitchLayout, which reruns the layout's Update on a new thread. Update also copies the
 * layout's size into Width and Height after a rotation, and those two setters notify bound views.
 * The key checks compare a key's PlatformkeyCode with fixed codes.
 */
namespace Arabic.Controls
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.IO;
    using System.Linq;
    using System.Threading;
    using System.Windows.Media;

    /// <summary>
    /// Handles all logic related to making the Arabic keyboard appear and disappear 
    /// </summary>
    public class SIP : INotifyPropertyChanged
    {
        /// <summary>
        /// Build the singleton _instance at class load time
        /// this makes initialization of the _instance thread-safe 
        /// </summary>
        private static SIP instance = new SIP();

        /// <summary>
        /// Determines whether the keyboard is visible 
        /// </summary>
        private bool visible;

        /// <summary>
        /// Id of the current keyboard layout 
        /// </summary>
        private LayoutId activeLayoutId;

        /// <summary>
        /// Width of the keyboard 
        /// </summary>
        private double width;

        /// <summary>
        /// Height of the keyboard 
        /// </summary>
        private double height;

        /// <summary>
        /// Background color of the keyboard 
        /// </summary>
        private Brush keyboardBgBrush;

        /// <summary>
        /// A list of the special keys i.e. Control keys and keys not added to the ARIPEditor text 
        /// </summary>
        private readonly int[] specialKeysList = new int[]
        {
            32, 8, 233, 0, 13, 380
        };

        /// <summary>
        /// A dictionary of all the special keys 
        /// </summary>
        private readonly IDictionary<int, int> specialKeys = new Dictionary<int, int>();

        /// <summary>
        /// Initializes the singleton instance 
        /// </summary>
        static SIP()
        {
            // Field initializers run before this body, so instance already exists here. If the
            // resource or its XML fails to load, the exception surfaces as a
            // TypeInitializationException on the first use of SIP.
            instance.Initialize();
        }

        /// <summary>
        /// Prevents a default instance of the <see cref="SIP" /> class from being created 
        /// </summary>
        private SIP()
        {
        }

        /// <summary>
        /// Property changed event handler
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Gets the Singleton instance of SIP
        /// </summary>
        /// <value>The SIP instance</value>
        public static SIP Instance
        {
            get 
            {
                return instance; 
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the keyboard is shown 
        /// </summary>
        public bool Visible
        {
            get { return this.visible; }
            // Only Show and Hide change this, and unlike Width and Height a change here raises no
            // PropertyChanged.
            private set { this.visible = value; }
        }

        /// <summary>
        /// Gets or sets which language is current 
        /// </summary>
        public KeyboardLanguage Language { get; set; }

        /// <summary>
        /// Gets the width of the full keyboard 
        /// </summary>
        public double Width
        {
            get
            {
                return this.width;
            }

            set
            {
                // Skipping an equal value keeps bindings from refreshing for nothing: setting 480
                // twice raises only one Width notification.
                if (this.width == value)
                {
                    return;
                }

                this.width = value;
                this.RaisePropertyChange("Width");
            }
        }

        /// <summary>
        /// Gets the height of the full keyboard 
        /// </summary>
        public double Height
        {
            get
            {
                return this.height;
            }

            set
            {
                // Same guard as Width: an unchanged height raises no notification.
                if (this.height == value)
                {
                    return;
                }

                this.height = value;
                this.RaisePropertyChange("Height");
            }
        }

        /// <summary>
        /// Gets the background color of the keyboard 
        /// </summary>
        public Brush KeyboardBgBrush
        {
            get
            {
                // The brush is built once, on the first read, from the theme at that moment, and
                // is then reused for every later read.
                if (this.keyboardBgBrush == null)
                {
                    Color linearGradientColor;
                    // The dark theme gets a dark gray (23,23,23) and the light theme a light gray
                    // (223,223,223), both fully opaque.
                    if (ApplicationGlobals.IsDarkTheme)
                    {
                        linearGradientColor = new Color() { A = 255, R = 23, G = 23, B = 23 };
                    }
                    else
                    {
                        linearGradientColor = new Color() { A = 255, R = 223, G = 223, B = 223 };
                    }

                    this.keyboardBgBrush = new SolidColorBrush(linearGradientColor);
                }

                return this.keyboardBgBrush;
            }
        }

        /// <summary>
        /// Raises the PropertyChanged event for the given property.
        /// </summary>
        /// <param name="propertyName">The name of the property</param>
        private void RaisePropertyChange(string propertyName)
        {
            // Copying the delegate first means a handler removed between the null check and the
            // call cannot cause a NullReferenceException.
            PropertyChangedEventHandler handler = this.PropertyChanged;

            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Method to determine whether a key was a spacebar
        /// </summary>
        /// <param name="key">the key clicked by the user</param>
        /// <returns>True if the key was a spacebar, false otherwise</returns>
        internal bool IsSpacebar(KeyboardKey key)
        {
            // Only the platform code counts; the key's KeyCode string and text are ignored.
            if (key.PlatformkeyCode == 32)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Method to determine whether a key was a backspace
        /// </summary>
        /// <param name="key">the key clicked by the user</param>
        /// <returns>True if the key was a backspace, false otherwise</returns>
        internal bool IsBackspace(KeyboardKey key)
        {
            if (key.PlatformkeyCode == 8)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Method to determine whether a key was a special key
        /// </summary>
        /// <param name="key">the key clicked by the user</param>
        /// <returns>True if the key was a special key, false otherwise</returns>
        internal bool IsSpecialKey(KeyboardKey key)
        {
            // Looks the code up in the set filled by Initialize. Because 32 and 8 are in that set,
            // the spacebar and backspace also count as special keys.
            if (this.specialKeys.ContainsKey(key.PlatformkeyCode))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Gets or sets a value indicating whether the Shift key was toggled on 
        /// </summary>
        internal bool IsShiftOn { get; set; }

        /// <summary>
        /// Gets a dictionary of the layouts and their IDs 
        /// </summary>
        internal IDictionary<LayoutId, KeyboardLayout> Layouts { get; private set; }

        internal KeyboardLayout ActiveLayout
        {
            get
            {
                // Before InitializeLayouts has run, Layouts is null and this throws
                // NullReferenceException; an id absent from the dictionary throws
                // KeyNotFoundException.
                return this.Layouts[this.activeLayoutId];
            }
        }

        /// <summary>
        /// Handles arrangement on separate thread
        /// </summary>
        /// <param name="orientationChanged">Determines whether the phone orientation has been changed</param>
        internal void Update(object orientationChanged)
        {
            // The argument arrives boxed from Thread.Start, so anything other than a bool throws
            // InvalidCastException here.
            bool hasOrientationChanged = (bool)orientationChanged;
            this.ActiveLayout.Update(hasOrientationChanged);
            // Width and Height follow the layout only after a rotation; a plain layout switch
            // (false) leaves them unchanged.
            if (hasOrientationChanged)
            {
                this.Width = this.ActiveLayout.Width;
                this.Height = this.ActiveLayout.Height;
            }
        }

        /// <summary>
        /// Switch the active layout - for when the keyboard changes 
        /// </summary>
        /// <param name="id">Id of the layout to switch to</param>
        /// <returns>The newly switch layout</returns>
        internal KeyboardLayout SwitchLayout(LayoutId id)
        {
            // Rejecting unknown ids here means activeLayoutId only ever holds a key present in
            // Layouts.
            if (!this.Layouts.ContainsKey(id))
            {
                throw new ArgumentException("Invalid layout id");
            }

            // The id is stored before the thread starts, so the thread's Update works on the new
            // layout.
            this.activeLayoutId = id;

            ParameterizedThreadStart updateParameters = new ParameterizedThreadStart(this.Update);
            Thread workThread = new Thread(updateParameters);

            // Starting with false re-arranges the new layout without touching Width and Height.
            // The method returns without waiting, so the caller may get the layout before its
            // Update has finished.
            workThread.Start(false);

            return this.ActiveLayout;
        }

        /// <summary>
        /// Loops through all row elements and their associated keys, building a KeyboardRow containing the keys
        /// </summary>
        /// <param name="node">The node containing the row and key information</param>
        /// <returns>A new KeyboardRow element</returns>
        private IList<KeyRow> GetRows(System.Xml.Linq.XElement node)
        {
            IList<KeyRow> rows = new List<KeyRow>();
            // Descendants searches the whole subtree, so Row elements at any depth under the
            // layout count, in document order.
            var rowNodes = from row in node.Descendants("Row") select row;
            foreach (System.Xml.Linq.XElement rownode in rowNodes)
            {
                KeyRow currentRow = new KeyRow();
                var keyNodes = from key in rownode.Descendants("Key") select key;
                foreach (System.Xml.Linq.XElement keyNode in keyNodes)
                {
                    try
                    {
                        // KeyCode, PlatformkeyCode, Width and Height are required. A missing
                        // attribute throws NullReferenceException, and a non-numeric one makes
                        // Parse throw FormatException; Parse reads numbers in the current culture.
                        string keyCode = keyNode.Attribute("KeyCode").Value;
                        int platformKeyCode = int.Parse(keyNode.Attribute("PlatformkeyCode").Value);
                        double width = double.Parse(keyNode.Attribute("Width").Value);
                        double height = double.Parse(keyNode.Attribute("Height").Value);
                        // A key without a TextBlock keeps empty text and font size 0, and a key
                        // without an Image keeps an empty source.
                        string text = string.Empty;
                        double fontsize = 0;
                        string source = string.Empty;
                        if (keyNode.Element("TextBlock") != null)
                        {
                            // When a TextBlock is present, both its Text and its FontSize must be
                            // present.
                            text = keyNode.Element("TextBlock").Attribute("Text").Value;
                            fontsize = double.Parse(keyNode.Element("TextBlock").Attribute("FontSize").Value);
                        }

                        if (keyNode.Element("Image") != null)
                        {
                            source = keyNode.Element("Image").Attribute("Source").Value;
                        }

                        KeyboardKey key = new KeyboardKey(text, keyCode, platformKeyCode, width, height, fontsize, source);
                        currentRow.Keys.Add(key);
                    }
                    catch (Exception)
                    {
                        // The exception is rethrown unchanged, so one bad key stops the loading of
                        // the whole document.
                        throw;
                    }
                }

                // A Row with no Key elements still adds an empty KeyRow.
                rows.Add(currentRow);
            }

            return rows;
        }

        /// <summary>
        /// Initialize the singleton instance
        /// </summary>
        private void Initialize()
        {
            this.Visible = false;
            System.Reflection.Assembly assembly = this.GetType().Assembly;

            // The name must match the embedded file's manifest name exactly; a mismatch yields a
            // null stream, which makes Load throw.
            using (Stream stream = assembly.GetManifestResourceStream("Arabic.Controls.Keyboard.xml"))
            {
                System.Xml.Linq.XDocument doc = System.Xml.Linq.XDocument.Load(stream);
                // The special-key set is filled once here; a repeated code in the list would make
                // Add throw.
                foreach (int key in this.specialKeysList)
                {
                    this.specialKeys.Add(key, key);
                }

                this.InitializeLayouts(doc);
            }
        }

        /// <summary>
        /// Initialize the keyboard layouts from the layout XML document
        /// </summary>
        /// <param name="document">An XML document containing the various keyboard layouts</param>
        private void InitializeLayouts(System.Xml.Linq.XDocument document)
        {
            this.Layouts = new Dictionary<LayoutId, KeyboardLayout>();
            var layoutNodes = from layout in document.Descendants("Layout") select layout;
            foreach (System.Xml.Linq.XElement node in layoutNodes)
            {
                // Id is parsed ignoring case, so "small" maps to LayoutId.Small. A name not in
                // LayoutId throws ArgumentException, and a repeated Id makes the dictionary Add
                // throw.
                LayoutId id = (LayoutId)Enum.Parse(typeof(LayoutId), node.Attribute("Id").Value, true);
                IList<KeyRow> keyRows = this.GetRows(node);
                this.Layouts.Add(id, new KeyboardLayout(id, keyRows));
            }

            // The dictionary's first entry becomes active; with no Layout elements, First throws
            // InvalidOperationException.
            this.SwitchLayout(this.Layouts.First().Key);
        }

        /// <summary>
        /// Make the keyboard visible
        /// </summary>
        internal void Show()
        {
            this.Visible = true;
        }

        /// <summary>
        /// Hide the keyboard
        /// </summary>
        internal void Hide()
        {
            this.Visible = false;
        }
    }
}
