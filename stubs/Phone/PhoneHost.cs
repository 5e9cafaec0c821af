/*
 * Stand-in for the phone: the host's part. It starts an app as the phone does, touches what a
 * user would touch, presses the back key, runs the UI thread's queue and prints the screen. The
 * launcher and the tests make the same calls.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using System.Xml.Linq;
using Microsoft.Phone.Controls;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone
{
    public static class PhoneHost
    {
        public static PhoneApplicationPage Page
        {
            get { return (PhoneApplicationPage)PhoneApplicationFrame.Current.Content; }
        }

        public static bool Ended { get { return PhoneApplicationService.Current.Ended; } }

        /// <summary>
        /// Creates the app, raises Launching, shows the NavigationPage of the app's
        /// WMAppManifest.xml and raises Loaded on the page's elements.
        /// </summary>
        public static void Start(Func<Application> createApp, bool lightTheme)
        {
            Application.LightTheme = lightTheme;
            Application app = createApp();
            PhoneApplicationService.Current.Launch();
            XDocument manifest;
            using (Stream stream = app.GetType().Assembly.GetManifestResourceStream("WMAppManifest.xml"))
                manifest = XDocument.Load(stream);
            string page = (string)manifest.Descendants("DefaultTask").First().Attribute("NavigationPage");
            PhoneApplicationFrame.Current.Navigate(new Uri("/" + page, UriKind.Relative));
            foreach (FrameworkElement element in Tree(Page).OfType<FrameworkElement>())
                element.RaiseLoaded();
            RunDispatcher(100);
        }

        /// <summary>Runs the UI thread's queue for the given time.</summary>
        public static void RunDispatcher(int milliseconds)
        {
            Dispatcher.Main.Run(milliseconds);
        }

        /// <summary>
        /// Touches the page's element of that name just inside its offset; false if there is none
        /// or that point is off the screen.
        /// </summary>
        public static bool Tap(string name)
        {
            UIElement element = Page.FindName(name) as UIElement;
            if (element == null)
                return false;
            Point at = JustInside(element);
            if (!OnScreen(at))
                return false;
            element.RaiseBubbling(new MouseButtonEventArgs { Point = at }, true);
            element.RaiseGotFocus();
            element.RaiseBubbling(new MouseButtonEventArgs { Point = at }, false);
            return true;
        }

        /// <summary>
        /// Touches the key of the shown layout whose PlatformkeyCode is code, holds it while the
        /// UI thread runs, and lifts; false if the layout has no such key on the screen.
        /// </summary>
        public static bool Key(int code, int holdMilliseconds)
        {
            Button button = Tree(Page).OfType<Button>()
                .FirstOrDefault(b => Enabled(b) && HasCode(b.DataContext, code) && OnScreen(JustInside(b)));
            if (button == null)
                return false;
            Point at = JustInside(button);
            button.RaiseMouseEnter(new MouseEventArgs { Point = at });
            button.RaiseBubbling(new MouseButtonEventArgs { Point = at }, true);
            RunDispatcher(holdMilliseconds);
            Touch.Report(TouchAction.Up);
            button.RaiseMouseLeave(new MouseEventArgs { Point = at });
            return true;
        }

        /// <summary>The hardware back key: unless the page cancels it, it leaves the page, and so the app.</summary>
        public static void Back()
        {
            if (!Page.RaiseBackKeyPress())
                PhoneApplicationFrame.Current.GoBack();
        }

        /// <summary>
        /// In tree order, each named element with its offset and size, each TextBlock's text, each
        /// Button's content and each ListBox item, leaving out what has Opacity 0.
        /// </summary>
        public static string Screen()
        {
            StringBuilder text = new StringBuilder();
            Print(Page, "", text);
            return text.ToString();
        }

        /// <summary>Plays the phone: starts the app, then reads commands and prints the screen after each.</summary>
        public static void Run(Func<Application> createApp, string[] args, TextReader input, TextWriter output)
        {
            Start(createApp, string.Join(" ", args) == "--theme light");
            output.Write(Screen());
            string line;
            while (!Ended && (line = input.ReadLine()) != null)
            {
                string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0)
                    continue;
                output.WriteLine("> " + line);
                bool done = false;
                try
                {
                    done = Command(words);
                    RunDispatcher(150);
                }
                catch (Exception)
                {
                    // What the app leaves unhandled ends the launcher, as it ends the app on the phone.
                    if (!Application.Current.RaiseUnhandledException())
                        throw;
                }
                if (!done)
                    output.Write("nothing to touch for that: use tap NAME, key CODE [MS] or back\n");
                else if (Ended)
                    output.Write("the app has ended\n");
                else
                    output.Write(Screen());
            }
        }

        /// <summary>Carries out tap NAME, key CODE [MS] or back; false if there is nothing to touch for it.</summary>
        static bool Command(string[] words)
        {
            if (words[0] == "tap" && words.Length == 2)
                return Tap(words[1]);
            int code;
            int hold = 0;
            bool holdRead = words.Length == 2 || (words.Length == 3 && int.TryParse(words[2], out hold));
            if (words[0] == "key" && holdRead && int.TryParse(words[1], out code))
                return Key(code, hold);
            if (words[0] == "back" && words.Length == 1)
            {
                Back();
                return true;
            }
            return false;
        }

        static Point JustInside(UIElement element)
        {
            Point offset = element.Offset;
            return new Point(offset.X + 1, offset.Y + 1);
        }

        /// <summary>A finger touches only what lies on the phone's 480 by 800 screen.</summary>
        static bool OnScreen(Point at)
        {
            return at.X >= 0 && at.X < 480 && at.Y >= 0 && at.Y < 800;
        }

        static IEnumerable<UIElement> Tree(UIElement root)
        {
            yield return root;
            foreach (UIElement child in root.VisualChildren)
                foreach (UIElement element in Tree(child))
                    yield return element;
        }

        static bool Enabled(UIElement element)
        {
            for (; element != null; element = element.VisualParent)
                if (!element.IsEnabled)
                    return false;
            return true;
        }

        static bool HasCode(object model, int code)
        {
            if (model == null)
                return false;
            System.Reflection.PropertyInfo property = model.GetType().GetProperty("PlatformkeyCode");
            return property != null && (int)property.GetValue(model) == code;
        }

        static void Print(UIElement element, string indent, StringBuilder text)
        {
            if (element.Opacity == 0)
                return;
            FrameworkElement framework = element as FrameworkElement;
            StringBuilder line = new StringBuilder();
            if (framework != null && framework.Name != null)
            {
                Point at = element.Offset;
                line.AppendFormat(" {0} {1} at {2},{3} size {4}x{5}", framework.Name, element.GetType().Name,
                    at.X, at.Y, framework.ActualWidth, framework.ActualHeight);
            }
            TextBlock block = element as TextBlock;
            if (block != null && !string.IsNullOrEmpty(block.Text))
                line.AppendFormat(" \"{0}\"", block.Text);
            Button button = element as Button;
            if (button != null && button.Content is string)
                line.AppendFormat(" [{0}]", button.Content);
            if (line.Length > 0)
            {
                text.Append(indent).Append(line.ToString().Substring(1)).Append('\n');
                indent += "  ";
            }
            ListBox list = element as ListBox;
            if (list != null)
                foreach (object item in list.Items)
                    text.Append(indent).Append("- ").Append(item).Append('\n');
            foreach (UIElement child in element.VisualChildren)
                Print(child, indent, text);
        }
    }
}
