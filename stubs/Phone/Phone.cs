/*
 * Stand-in for the phone: the frame, page and application service of Microsoft.Phone that the
 * app's files use. The frame shows one page at a time and has no history, so going back ends the
 * app, as the back key does on the phone's first page.
 */
using System;
using System.ComponentModel;
using System.IO;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Navigation;
using System.Xml.Linq;
using Microsoft.Phone.Shell;

namespace Microsoft.Phone.Controls
{
    public enum PageOrientation
    {
        Portrait = 1,
        LandscapeLeft = 18,
        LandscapeRight = 34
    }

    public class OrientationChangedEventArgs : EventArgs { }

    public class PhoneApplicationPage : UserControl
    {
        public PhoneApplicationPage()
        {
            Orientation = PageOrientation.Portrait;
        }

        public PageOrientation Orientation { get; set; }
        public NavigationService NavigationService { get; internal set; }

        public event EventHandler<CancelEventArgs> BackKeyPress;

        internal bool RaiseBackKeyPress()
        {
            CancelEventArgs e = new CancelEventArgs();
            if (BackKeyPress != null)
                BackKeyPress(this, e);
            return e.Cancel;
        }
    }

    public class PhoneApplicationFrame : ContentControl
    {
        internal static PhoneApplicationFrame Current;

        public PhoneApplicationFrame()
        {
            Current = this;
        }

        public event NavigatedEventHandler Navigated;
        public event NavigationFailedEventHandler NavigationFailed;

        /// <summary>Creates the page of the XAML's x:Class, shows it and raises Navigated.</summary>
        public bool Navigate(Uri source)
        {
            Assembly app = Application.Current.GetType().Assembly;
            XName classAttribute = XName.Get("Class", "http://schemas.microsoft.com/winfx/2006/xaml");
            string className;
            using (Stream xaml = app.GetManifestResourceStream(source.OriginalString.TrimStart('/')))
                className = (string)XDocument.Load(xaml).Root.Attribute(classAttribute);
            PhoneApplicationPage page = (PhoneApplicationPage)Activator.CreateInstance(app.GetType(className));
            // Each page gets a fresh NavigationService whose CanGoBack is always false.
            page.NavigationService = new NavigationService();
            Content = page;
            if (Navigated != null)
                Navigated(this, new NavigationEventArgs());
            // Always true. NavigationFailed is never raised in this stub, and a missing resource
            // or class throws instead.
            return true;
        }

        internal void GoBack()
        {
            PhoneApplicationService.Current.End();
        }
    }
}

namespace Microsoft.Phone.Shell
{
    public enum IdleDetectionMode { Enabled, Disabled }

    public class LaunchingEventArgs : EventArgs { }
    public class ClosingEventArgs : EventArgs { }
    public class ActivatedEventArgs : EventArgs { }
    public class DeactivatedEventArgs : EventArgs { }

    public class PhoneApplicationService
    {
        public PhoneApplicationService()
        {
            Current = this;
        }

        public static PhoneApplicationService Current { get; private set; }
        public IdleDetectionMode UserIdleDetectionMode { get; set; }

        /// <summary>True once the app has ended.</summary>
        internal bool Ended { get; private set; }

        public event EventHandler<LaunchingEventArgs> Launching;
        public event EventHandler<ClosingEventArgs> Closing;
        /// <summary>
        /// Activated and Deactivated are never raised in this stub; only Launching and Closing are.
        /// </summary>
        public event EventHandler<ActivatedEventArgs> Activated;
        public event EventHandler<DeactivatedEventArgs> Deactivated;

        internal void Launch()
        {
            if (Launching != null)
                Launching(this, new LaunchingEventArgs());
        }

        internal void End()
        {
            Ended = true;
            if (Closing != null)
                Closing(this, new ClosingEventArgs());
        }
    }
}
