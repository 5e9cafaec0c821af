/*
 * Stand-in for the phone: the core of the Silverlight runtime (System.Windows) that the project's
 * files use. Dependency properties, data context and bindings, the plain layout of offsets, the
 * routed mouse events and the application with its theme. Not a rebuilt Silverlight: only what
 * lets the project's own code run.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using Portable.Xaml.Markup;

[assembly: XmlnsDefinition("http://schemas.microsoft.com/winfx/2006/xaml/presentation", "System.Windows")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/winfx/2006/xaml/presentation", "System.Windows.Controls")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/winfx/2006/xaml/presentation", "System.Windows.Data")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/winfx/2006/xaml/presentation", "System.Windows.Media")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/winfx/2006/xaml/presentation", "System.Windows.Media.Animation")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/winfx/2006/xaml/presentation", "System.Windows.Media.Imaging")]
[assembly: XmlnsDefinition("http://schemas.microsoft.com/winfx/2006/xaml/presentation", "System.Windows.Shapes")]

namespace System.Windows
{
    public delegate void PropertyChangedCallback(DependencyObject d, DependencyPropertyChangedEventArgs e);
    public delegate void RoutedEventHandler(object sender, RoutedEventArgs e);
    public delegate void SizeChangedEventHandler(object sender, SizeChangedEventArgs e);

    public enum Visibility { Visible, Collapsed }
    public enum TextAlignment { Left, Right }
    public enum TextWrapping { Wrap, NoWrap }
    /// <summary>
    /// Center is the first member here, so it is the default. Silverlight's HorizontalAlignment
    /// also has Left, Right and Stretch, and there both alignments default to Stretch.
    /// </summary>
    public enum HorizontalAlignment { Center }
    public enum VerticalAlignment { Top, Bottom }

    public struct Point
    {
        public Point(double x, double y) : this()
        {
            X = x;
            Y = y;
        }

        public double X { get; set; }
        public double Y { get; set; }
    }

    /// <summary>Read from XAML and set by the boxes; nothing is drawn, so it holds no lengths.</summary>
    [TypeConverter(typeof(TextConverter<Thickness>))]
    public struct Thickness
    {
        public Thickness(double uniformLength)
        {
        }

        internal static Thickness Parse(string text)
        {
            return new Thickness(double.Parse(text, CultureInfo.InvariantCulture));
        }
    }

    public class RoutedEventArgs : EventArgs { }

    public class SizeChangedEventArgs : RoutedEventArgs { }

    public class DependencyPropertyChangedEventArgs : EventArgs
    {
        internal DependencyPropertyChangedEventArgs(object newValue)
        {
            NewValue = newValue;
        }

        public object NewValue { get; private set; }
    }

    public class PropertyMetadata
    {
        public PropertyMetadata(object defaultValue)
        {
            DefaultValue = defaultValue;
        }

        public PropertyMetadata(PropertyChangedCallback propertyChangedCallback)
        {
            Callback = propertyChangedCallback;
        }

        public PropertyMetadata(object defaultValue, PropertyChangedCallback propertyChangedCallback)
        {
            DefaultValue = defaultValue;
            Callback = propertyChangedCallback;
        }

        internal object DefaultValue { get; private set; }
        internal PropertyChangedCallback Callback { get; private set; }
    }

    public class DependencyProperty
    {
        internal string Name;
        internal object DefaultValue;
        internal PropertyChangedCallback Callback;

        /// <summary>Without metadata or a default value, the default is the property type's own.</summary>
        public static DependencyProperty Register(string name, Type propertyType, Type ownerType,
            PropertyMetadata typeMetadata)
        {
            object typeDefault = propertyType.IsValueType ? Activator.CreateInstance(propertyType) : null;
            return new DependencyProperty
            {
                Name = name,
                DefaultValue = typeMetadata == null || typeMetadata.DefaultValue == null
                    ? typeDefault
                    : typeMetadata.DefaultValue,
                Callback = typeMetadata == null ? null : typeMetadata.Callback
            };
        }
    }

    /// <summary>
    /// Holds property values, the parent that the data context is inherited from, the objects it
    /// holds, and the bindings set on it.
    /// </summary>
    public class DependencyObject
    {
        readonly Dictionary<DependencyProperty, object> values = new Dictionary<DependencyProperty, object>();
        internal DependencyObject Parent;
        internal readonly List<DependencyObject> Kids = new List<DependencyObject>();
        internal readonly List<Binding> Bindings = new List<Binding>();
        internal INameScope Scope;

        public Dispatcher Dispatcher { get { return Dispatcher.Main; } }

        /// <summary>Raised with the property's name when a dependency property's value changes.</summary>
        internal event Action<string> ValueChanged;

        public object GetValue(DependencyProperty dp)
        {
            object value;
            return values.TryGetValue(dp, out value) ? value : dp.DefaultValue;
        }

        /// <summary>
        /// Any value is stored here. Silverlight throws when the value does not fit the property's
        /// type.
        /// </summary>
        public void SetValue(DependencyProperty dp, object value)
        {
            object old = GetValue(dp);
            values[dp] = value;
            if (Equals(old, value))
                return;
            if (dp.Callback != null)
                dp.Callback(this, new DependencyPropertyChangedEventArgs(value));
            if (ValueChanged != null)
                ValueChanged(dp.Name);
        }

        internal virtual object InheritedDataContext
        {
            get { return Parent == null ? null : Parent.InheritedDataContext; }
        }

        internal void Adopt(DependencyObject kid)
        {
            if (kid == null)
                return;
            kid.Parent = this;
            Kids.Add(kid);
            kid.Refresh();
        }

        internal void Drop(DependencyObject kid)
        {
            if (kid != null && Kids.Remove(kid))
                kid.Parent = null;
        }

        /// <summary>Re-reads the bindings of this object and of everything below it.</summary>
        internal void Refresh()
        {
            foreach (Binding binding in Bindings.ToArray())
                binding.Apply();
            foreach (DependencyObject kid in Kids.ToArray())
                kid.Refresh();
        }

        internal object FindInScope(string name)
        {
            for (DependencyObject d = this; d != null; d = d.Parent)
            {
                if (d.Scope != null)
                    return d.Scope.FindName(name);
            }
            return null;
        }
    }

    public class UIElement : DependencyObject
    {
        Transform renderTransform;

        public UIElement()
        {
            Opacity = 1;
            IsEnabled = true;
        }

        public double Opacity { get; set; }
        public bool IsEnabled { get; set; }

        public Transform RenderTransform
        {
            get { return renderTransform; }
            set
            {
                Drop(renderTransform);
                renderTransform = value;
                Adopt(value);
            }
        }

        public event MouseEventHandler MouseEnter;
        public event MouseEventHandler MouseLeave;
        public event MouseButtonEventHandler MouseLeftButtonDown;
        public event MouseButtonEventHandler MouseLeftButtonUp;
        public event RoutedEventHandler GotFocus;

        /// <summary>
        /// Only the difference between the two offsets is returned. A scale or rotation set as
        /// RenderTransform is left out, unlike Silverlight.
        /// </summary>
        public GeneralTransform TransformToVisual(UIElement visual)
        {
            Point from = Offset, to = visual.Offset;
            return new TranslateTransform { X = from.X - to.X, Y = from.Y - to.Y };
        }

        internal UIElement VisualParent
        {
            get
            {
                DependencyObject d = Parent;
                while (d != null && !(d is UIElement))
                    d = d.Parent;
                return (UIElement)d;
            }
        }

        internal virtual IEnumerable<UIElement> VisualChildren { get { return Kids.OfType<UIElement>(); } }

        /// <summary>
        /// Where the element stands on the screen: in a Canvas at Canvas.Left and Canvas.Top, in
        /// a StackPanel after the children before it, elsewhere at its parent's place; a
        /// TranslateTransform moves it and what it holds.
        /// </summary>
        internal Point Offset
        {
            // Margin and alignment never move an element here, as they would in Silverlight's
            // layout.
            get
            {
                UIElement parent = VisualParent;
                Point p = parent == null ? new Point() : parent.Offset;
                if (parent is Canvas)
                {
                    p.X += Canvas.GetLeft(this);
                    p.Y += Canvas.GetTop(this);
                }
                StackPanel stack = parent as StackPanel;
                if (stack != null)
                {
                    foreach (FrameworkElement before in stack.Children.TakeWhile(c => c != this).OfType<FrameworkElement>())
                    {
                        if (stack.Orientation == Orientation.Horizontal)
                            p.X += before.ActualWidth;
                        else
                            p.Y += before.ActualHeight;
                    }
                }
                TranslateTransform move = RenderTransform as TranslateTransform;
                if (move != null)
                {
                    p.X += move.X;
                    p.Y += move.Y;
                }
                return p;
            }
        }

        internal void RaiseMouseEnter(MouseEventArgs e)
        {
            if (MouseEnter != null)
                MouseEnter(this, e);
        }

        internal void RaiseMouseLeave(MouseEventArgs e)
        {
            if (MouseLeave != null)
                MouseLeave(this, e);
        }

        internal void RaiseGotFocus()
        {
            if (GotFocus != null)
                GotFocus(this, new RoutedEventArgs());
        }

        /// <summary>Raises a button event here, then on each parent, until a handler handles it.</summary>
        internal void RaiseBubbling(MouseButtonEventArgs e, bool down)
        {
            for (UIElement element = this; element != null && !e.Handled; element = element.VisualParent)
            {
                MouseButtonEventHandler handler = down ? element.MouseLeftButtonDown : element.MouseLeftButtonUp;
                if (handler != null)
                    handler(element, e);
            }
        }
    }

    [RuntimeNameProperty("Name")]
    public class FrameworkElement : UIElement
    {
        double width = double.NaN;
        double height = double.NaN;
        object dataContext;
        bool hasDataContext;
        readonly ResourceDictionary resources = new ResourceDictionary();

        public FrameworkElement()
        {
            MaxWidth = double.PositiveInfinity;
        }

        public string Name { get; set; }
        public double MaxWidth { get; set; }
        public double MinHeight { get; set; }
        public Thickness Margin { get; set; }
        public HorizontalAlignment HorizontalAlignment { get; set; }
        public VerticalAlignment VerticalAlignment { get; set; }
        public ResourceDictionary Resources { get { return resources; } }

        /// <summary>
        /// SizeChanged is raised at once when Width or Height is set. Silverlight raises it after a
        /// layout pass, for the rendered size.
        /// </summary>
        public double Width
        {
            get { return width; }
            set
            {
                if (!width.Equals(value))
                {
                    width = value;
                    RaiseSizeChanged();
                }
            }
        }

        public double Height
        {
            get { return height; }
            set
            {
                if (!height.Equals(value))
                {
                    height = value;
                    RaiseSizeChanged();
                }
            }
        }

        /// <summary>
        /// With no Width set, ActualWidth is 0 here whatever the content holds, and MaxWidth and
        /// MinHeight are not applied. Silverlight gives the size that layout measured.
        /// </summary>
        public virtual double ActualWidth { get { return double.IsNaN(Width) ? 0 : Width; } }
        public virtual double ActualHeight { get { return double.IsNaN(Height) ? 0 : Height; } }

        /// <summary>Inherited from the parent until it is set here; a change re-reads the bindings below.</summary>
        public object DataContext
        {
            get { return InheritedDataContext; }
            set
            {
                dataContext = value;
                hasDataContext = true;
                Refresh();
            }
        }

        internal override object InheritedDataContext
        {
            get { return hasDataContext ? dataContext : base.InheritedDataContext; }
        }

        public event RoutedEventHandler Loaded;
        public event SizeChangedEventHandler SizeChanged;

        public object FindName(string name)
        {
            return FindInScope(name);
        }

        public virtual void OnApplyTemplate()
        {
        }

        internal void RaiseLoaded()
        {
            if (Loaded != null)
                Loaded(this, new RoutedEventArgs());
        }

        void RaiseSizeChanged()
        {
            if (SizeChanged != null)
                SizeChanged(this, new SizeChangedEventArgs());
        }
    }

    /// <summary>An entry that XAML names with x:Name alone is kept under itself.</summary>
    public class ResourceDictionary : Dictionary<object, object>
    {
        public new void Add(object key, object value)
        {
            base.Add(key ?? value, value);
        }
    }

    /// <summary>
    /// Unlike Silverlight's class, this one has no ExceptionObject, so a handler cannot see what
    /// was thrown.
    /// </summary>
    public class ApplicationUnhandledExceptionEventArgs : EventArgs
    {
        public bool Handled { get; set; }
    }

    public class Settings
    {
        public bool EnableFrameRateCounter { get; set; }
    }

    public class SilverlightHost
    {
        readonly Settings settings = new Settings();

        public Settings Settings { get { return settings; } }
    }

    public class Application
    {
        /// <summary>The theme that the host is asked for; dark unless set.</summary>
        internal static bool LightTheme;

        readonly ResourceDictionary resources = new ResourceDictionary();
        readonly SilverlightHost host = new SilverlightHost();
        readonly List<object> applicationLifetimeObjects = new List<object>();

        public Application()
        {
            Current = this;
            // Only these three theme resources are set here. The phone supplies many more, such as
            // PhoneAccentBrush.
            Color background = LightTheme ? Color.FromArgb(255, 255, 255, 255) : Color.FromArgb(255, 0, 0, 0);
            Color foreground = LightTheme ? Color.FromArgb(255, 0, 0, 0) : Color.FromArgb(255, 255, 255, 255);
            Resources.Add("PhoneBackgroundBrush", new SolidColorBrush(background));
            Resources.Add("PhoneForegroundBrush", new SolidColorBrush(foreground));
            Resources.Add("PhoneDarkThemeVisibility", LightTheme ? Visibility.Collapsed : Visibility.Visible);
        }

        public static Application Current { get; private set; }
        public ResourceDictionary Resources { get { return resources; } }
        public UIElement RootVisual { get; set; }
        public SilverlightHost Host { get { return host; } }
        public List<object> ApplicationLifetimeObjects { get { return applicationLifetimeObjects; } }

        public event EventHandler<ApplicationUnhandledExceptionEventArgs> UnhandledException;

        /// <summary>Reads "/Assembly;component/Name.xaml", embedded in that assembly, onto the component.</summary>
        public static void LoadComponent(object component, Uri resourceLocator)
        {
            Xaml.Load(component, resourceLocator.OriginalString);
        }

        internal bool RaiseUnhandledException()
        {
            ApplicationUnhandledExceptionEventArgs e = new ApplicationUnhandledExceptionEventArgs();
            if (UnhandledException != null)
                UnhandledException(this, e);
            return e.Handled;
        }
    }
}
