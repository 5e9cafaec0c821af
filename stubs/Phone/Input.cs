/*
 * Stand-in for the phone: Silverlight's touch and mouse events, one-way bindings, navigation and
 * the UI thread's dispatcher queue, as far as the project's files and their XAML use them.
 */
using System.Collections.Concurrent;
using System.ComponentModel;
using System.Diagnostics;
using System.Globalization;
using System.Reflection;
using Portable.Xaml;
using Portable.Xaml.Markup;

namespace System.Windows.Input
{
    public delegate void MouseEventHandler(object sender, MouseEventArgs e);
    public delegate void MouseButtonEventHandler(object sender, MouseButtonEventArgs e);
    public delegate void TouchFrameEventHandler(object sender, TouchFrameEventArgs e);

    public enum TouchAction { Up }

    public class MouseEventArgs : RoutedEventArgs
    {
        internal Point Point;

        /// <summary>The touch point less the element's offset.</summary>
        public Point GetPosition(UIElement relativeTo)
        {
            Point offset = relativeTo.Offset;
            return new Point(Point.X - offset.X, Point.Y - offset.Y);
        }
    }

    public class MouseButtonEventArgs : MouseEventArgs
    {
        public bool Handled { get; set; }
    }

    public class TouchPoint
    {
        public TouchAction Action { get; internal set; }
    }

    public class TouchFrameEventArgs : EventArgs
    {
        internal TouchAction Action;

        public TouchPoint GetPrimaryTouchPoint(UIElement relativeTo)
        {
            return new TouchPoint { Action = Action };
        }
    }

    public static class Touch
    {
        public static event TouchFrameEventHandler FrameReported;

        internal static void Report(TouchAction action)
        {
            if (FrameReported != null)
                FrameReported(null, new TouchFrameEventArgs { Action = action });
        }
    }
}

namespace System.Windows.Data
{
    public interface IValueConverter
    {
        object Convert(object value, Type targetType, object parameter, CultureInfo culture);
        object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
    }

    /// <summary>
    /// A one-way binding of a target's property to a property of its DataContext, read again when
    /// the context changes or the source raises PropertyChanged for it.
    /// </summary>
    public class Binding : MarkupExtension
    {
        DependencyObject target;
        PropertyInfo targetProperty;
        object source;

        public Binding(string path)
        {
            Path = path;
        }

        public string Path { get; set; }

        public override object ProvideValue(IServiceProvider serviceProvider)
        {
            IProvideValueTarget provided =
                (IProvideValueTarget)serviceProvider.GetService(typeof(IProvideValueTarget));
            Binding binding = new Binding(Path)
            {
                target = (DependencyObject)provided.TargetObject,
                targetProperty = (PropertyInfo)provided.TargetProperty
            };
            binding.target.Bindings.Add(binding);
            binding.Apply();
            return binding.targetProperty.GetValue(binding.target);
        }

        internal void Apply()
        {
            object context = target.InheritedDataContext;
            if (!ReferenceEquals(context, source))
            {
                Listen(false);
                source = context;
                Listen(true);
            }
            PropertyInfo property = context == null ? null : context.GetType().GetProperty(Path);
            if (property != null)
                targetProperty.SetValue(target, property.GetValue(context));
        }

        /// <summary>Follows the source's PropertyChanged, or a dependency object's value changes.</summary>
        void Listen(bool on)
        {
            INotifyPropertyChanged notifying = source as INotifyPropertyChanged;
            DependencyObject dependency = source as DependencyObject;
            if (notifying != null && on)
                notifying.PropertyChanged += SourceChanged;
            else if (notifying != null)
                notifying.PropertyChanged -= SourceChanged;
            if (dependency != null && on)
                dependency.ValueChanged += Changed;
            else if (dependency != null)
                dependency.ValueChanged -= Changed;
        }

        void SourceChanged(object sender, PropertyChangedEventArgs e)
        {
            Changed(e.PropertyName);
        }

        void Changed(string name)
        {
            if (string.IsNullOrEmpty(name) || name == Path)
                Apply();
        }
    }
}

namespace System.Windows.Navigation
{
    public delegate void NavigatedEventHandler(object sender, NavigationEventArgs e);
    public delegate void NavigationFailedEventHandler(object sender, NavigationFailedEventArgs e);

    public class NavigationEventArgs : EventArgs { }

    public class NavigationFailedEventArgs : EventArgs { }

    public class NavigationService
    {
        /// <summary>The frame keeps no history, so there is never a page to go back to.</summary>
        public bool CanGoBack
        {
            get { return false; }
        }

        /// <summary>With nothing to go back to this throws, as on the phone.</summary>
        public void GoBack()
        {
            throw new InvalidOperationException("There is no page to go back to.");
        }
    }
}

namespace System.Windows.Threading
{
    /// <summary>The UI thread's queue: BeginInvoke adds to it from any thread, the host runs it in order.</summary>
    public class Dispatcher
    {
        internal static readonly Dispatcher Main = new Dispatcher();

        readonly BlockingCollection<Action> queue = new BlockingCollection<Action>();

        public void BeginInvoke(Action a)
        {
            queue.Add(a);
        }

        /// <summary>Runs what is queued, and what comes in meanwhile, for the given time.</summary>
        internal void Run(int milliseconds)
        {
            Stopwatch clock = Stopwatch.StartNew();
            Action action;
            while (queue.TryTake(out action, Math.Max(0, milliseconds - (int)clock.ElapsedMilliseconds)))
                action();
        }
    }
}
