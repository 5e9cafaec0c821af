/*
 * Stand-in for the phone: the Silverlight media types that the project's files use. Colours,
 * brushes, transforms, bitmaps, and storyboards that jump to their last key frame.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using Portable.Xaml.Markup;

namespace System.Windows.Media
{
    public struct Color
    {
        public byte A { get; set; }
        public byte R { get; set; }
        public byte G { get; set; }
        public byte B { get; set; }

        public static Color FromArgb(byte a, byte r, byte g, byte b)
        {
            return new Color { A = a, R = r, G = g, B = b };
        }
    }

    [TypeConverter(typeof(TextConverter<Brush>))]
    public class Brush : DependencyObject
    {
        /// <summary>Reads "#AARRGGBB" into a SolidColorBrush.</summary>
        internal static Brush Parse(string text)
        {
            // Only eight hex digits read right here. "#FF0000" becomes 0x00FF0000, so A is 0 and
            // the red comes out fully transparent, where Silverlight makes a six-digit colour
            // opaque. A named colour such as "Red" throws FormatException.
            uint argb = uint.Parse(text.TrimStart('#'), NumberStyles.HexNumber);
            Color color = Color.FromArgb((byte)(argb >> 24), (byte)(argb >> 16), (byte)(argb >> 8), (byte)argb);
            return new SolidColorBrush(color);
        }
    }

    public class SolidColorBrush : Brush
    {
        public SolidColorBrush(Color color)
        {
            Color = color;
        }

        public Color Color { get; set; }
    }

    public class ImageSource : DependencyObject { }

    public abstract class GeneralTransform : DependencyObject
    {
        public abstract Point Transform(Point point);
    }

    public abstract class Transform : GeneralTransform { }

    public class TranslateTransform : Transform
    {
        public double X { get; set; }
        public double Y { get; set; }

        public override Point Transform(Point point)
        {
            return new Point(point.X + X, point.Y + Y);
        }
    }

    public class ScaleTransform : Transform
    {
        public ScaleTransform()
        {
            ScaleX = 1;
            ScaleY = 1;
        }

        public double ScaleX { get; set; }
        public double ScaleY { get; set; }

        public override Point Transform(Point point)
        {
            return new Point(point.X * ScaleX, point.Y * ScaleY);
        }
    }
}

namespace System.Windows.Media.Imaging
{
    public class BitmapSource : ImageSource
    {
        /// <summary>Reads the image; a null stream throws ArgumentNullException, as on the phone.</summary>
        public void SetSource(Stream streamSource)
        {
            if (streamSource == null)
                throw new ArgumentNullException("streamSource");
            // The bytes are read to the end and discarded, so any content is accepted, where the
            // phone decodes it as an image.
            streamSource.CopyTo(Stream.Null);
        }
    }

    public class BitmapImage : BitmapSource { }
}

namespace System.Windows.Media.Animation
{
    public class Timeline : DependencyObject
    {
        internal string TargetName;
        internal string TargetProperty;
    }

    public class DoubleKeyFrame : DependencyObject
    {
        public double Value { get; set; }
        public TimeSpan KeyTime { get; set; }
    }

    public class SplineDoubleKeyFrame : DoubleKeyFrame { }

    [ContentProperty("KeyFrames")]
    public class DoubleAnimationUsingKeyFrames : Timeline
    {
        readonly List<DoubleKeyFrame> keyFrames = new List<DoubleKeyFrame>();

        public List<DoubleKeyFrame> KeyFrames { get { return keyFrames; } }
    }

    /// <summary>
    /// RTLTextBox.xaml's cursor blinks Forever; a storyboard here jumps to its end, so the value is
    /// only read.
    /// </summary>
    [TypeConverter(typeof(TextConverter<RepeatBehavior>))]
    public struct RepeatBehavior
    {
        internal static RepeatBehavior Parse(string text)
        {
            return new RepeatBehavior();
        }
    }

    /// <summary>
    /// Begin sets each animation's target property to the value of its last key frame, then
    /// raises Completed through the Dispatcher; Stop puts back the values that were there before.
    /// </summary>
    [ContentProperty("Children")]
    public class Storyboard : Timeline
    {
        readonly List<Timeline> children = new List<Timeline>();
        Dictionary<Tuple<object, PropertyInfo>, object> baseValues;

        public List<Timeline> Children { get { return children; } }
        public RepeatBehavior RepeatBehavior { get; set; }

        public event EventHandler Completed;

        public static void SetTargetName(Timeline element, string name)
        {
            element.TargetName = name;
        }

        public static void SetTargetProperty(Timeline element, string path)
        {
            element.TargetProperty = path;
        }

        public void Begin()
        {
            bool first = baseValues == null;
            if (first)
                baseValues = new Dictionary<Tuple<object, PropertyInfo>, object>();
            foreach (DoubleAnimationUsingKeyFrames animation in Children.OfType<DoubleAnimationUsingKeyFrames>())
            {
                object target = FindInScope(animation.TargetName);
                // Only a plain property name on the target works here; a path such as
                // "(UIElement.Opacity)", which Silverlight accepts, finds no property.
                PropertyInfo property = target.GetType().GetProperty(animation.TargetProperty);
                if (first)
                    baseValues[Tuple.Create(target, property)] = property.GetValue(target);
                // KeyTime, the spline and RepeatBehavior are ignored: the last key frame's value
                // is set at once.
                property.SetValue(target, animation.KeyFrames.Last().Value);
            }
            Dispatcher.BeginInvoke(() =>
            {
                if (Completed != null)
                    Completed(this, EventArgs.Empty);
            });
        }

        public void Stop()
        {
            if (baseValues == null)
                return;
            foreach (KeyValuePair<Tuple<object, PropertyInfo>, object> saved in baseValues)
                saved.Key.Item2.SetValue(saved.Key.Item1, saved.Value);
            baseValues = null;
        }
    }
}
