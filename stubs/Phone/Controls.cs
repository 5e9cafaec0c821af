/*
 * Stand-in for the phone: the Silverlight controls, panels and shapes that the project's files
 * and their XAML use. They hold their values and their children; nothing is drawn.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows.Media;
using Portable.Xaml.Markup;

namespace System.Windows.Controls
{
    public enum Orientation { Vertical, Horizontal }

    /// <summary>Children of a panel: adding one makes the panel its parent.</summary>
    public class UIElementCollection : Collection<UIElement>
    {
        readonly DependencyObject owner;

        internal UIElementCollection(DependencyObject owner)
        {
            this.owner = owner;
        }

        protected override void InsertItem(int index, UIElement item)
        {
            base.InsertItem(index, item);
            owner.Adopt(item);
        }

        protected override void SetItem(int index, UIElement item)
        {
            owner.Drop(this[index]);
            base.SetItem(index, item);
            owner.Adopt(item);
        }

        protected override void RemoveItem(int index)
        {
            owner.Drop(this[index]);
            base.RemoveItem(index);
        }
    }

    public class ItemCollection : Collection<object> { }

    public class Control : FrameworkElement
    {
        public Control()
        {
            FontSize = 20;
        }

        public Brush Background { get; set; }
        public Brush Foreground { get; set; }
        public double FontSize { get; set; }
    }

    [ContentProperty("Content")]
    public class ContentControl : Control
    {
        object content;

        public object Content
        {
            get { return content; }
            set
            {
                Drop(content as DependencyObject);
                content = value;
                Adopt(content as DependencyObject);
            }
        }
    }

    [ContentProperty("Content")]
    public class UserControl : Control
    {
        UIElement content;

        public UIElement Content
        {
            get { return content; }
            set
            {
                Drop(content);
                content = value;
                Adopt(content);
            }
        }
    }

    public class Button : ContentControl { }

    [ContentProperty("Items")]
    public class ListBox : Control
    {
        readonly ItemCollection items = new ItemCollection();

        public ItemCollection Items { get { return items; } }
    }

    [ContentProperty("Children")]
    public class Panel : FrameworkElement
    {
        protected Panel()
        {
            Children = new UIElementCollection(this);
        }

        public Brush Background { get; set; }
        public UIElementCollection Children { get; private set; }

        internal override IEnumerable<UIElement> VisualChildren { get { return Children; } }
    }

    public class Grid : Panel { }

    public class StackPanel : Panel
    {
        public Orientation Orientation { get; set; }

        /// <summary>Unless set, as wide as its children side by side, or as the widest when stacked.</summary>
        public override double ActualWidth
        {
            // Unlike Silverlight, where ActualWidth is set only by a layout pass and stays 0
            // before one, this stub works the width out each time it is read, from the children's
            // sizes as they are at that moment.
            get { return double.IsNaN(Width) ? Measure(Orientation.Horizontal, c => c.ActualWidth) : Width; }
        }

        public override double ActualHeight
        {
            get { return double.IsNaN(Height) ? Measure(Orientation.Vertical, c => c.ActualHeight) : Height; }
        }

        double Measure(Orientation along, Func<FrameworkElement, double> size)
        {
            IEnumerable<double> sizes = Children.OfType<FrameworkElement>().Select(size).DefaultIfEmpty(0);
            return Orientation == along ? sizes.Sum() : sizes.Max();
        }
    }

    public class Canvas : Panel
    {
        static readonly DependencyProperty LeftProperty =
            DependencyProperty.Register("Left", typeof(double), typeof(Canvas), null);
        static readonly DependencyProperty TopProperty =
            DependencyProperty.Register("Top", typeof(double), typeof(Canvas), null);

        public static double GetLeft(UIElement element)
        {
            return (double)element.GetValue(LeftProperty);
        }

        public static void SetLeft(UIElement element, double length)
        {
            element.SetValue(LeftProperty, length);
        }

        public static double GetTop(UIElement element)
        {
            return (double)element.GetValue(TopProperty);
        }

        public static void SetTop(UIElement element, double length)
        {
            element.SetValue(TopProperty, length);
        }
    }

    [ContentProperty("Child")]
    public class Border : FrameworkElement
    {
        UIElement child;

        public Brush Background { get; set; }
        public Thickness BorderThickness { get; set; }

        public UIElement Child
        {
            get { return child; }
            set
            {
                Drop(child);
                child = value;
                Adopt(child);
            }
        }
    }

    public class TextBlock : FrameworkElement
    {
        public TextBlock()
        {
            Text = "";
            FontSize = 20;
        }

        public string Text { get; set; }
        public double FontSize { get; set; }
        public Brush Foreground { get; set; }
        public TextAlignment TextAlignment { get; set; }

        /// <summary>The text's measure: half the font size for each character.</summary>
        public override double ActualWidth { get { return (Text ?? "").Length * FontSize / 2; } }
    }

    /// <summary>
    /// Stretch has only None here; Silverlight's enum also has Fill, Uniform and UniformToFill.
    /// </summary>
    public enum Stretch { None }

    public class Image : FrameworkElement
    {
        public ImageSource Source { get; set; }
        public Stretch Stretch { get; set; }
    }

    public class MediaElement : FrameworkElement
    {
        /// <summary>
        /// AutoPlay defaults to false in this stub, unlike Silverlight, where it defaults to true.
        /// Nothing is played either way.
        /// </summary>
        public bool AutoPlay { get; set; }
    }
}

namespace System.Windows.Shapes
{
    public class Rectangle : FrameworkElement
    {
        public Brush Fill { get; set; }
        public double StrokeThickness { get; set; }
    }
}
