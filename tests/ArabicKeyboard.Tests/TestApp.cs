// Starts PhoneApp1 once for the whole test run, as the phone does, and brings the page back to
// how a user finds it: the Small layout, the keyboard away and both boxes empty.
using System.Linq;
using System.Windows.Controls;
using Arabic.Controls;
using Microsoft.Phone;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

static class TestApp
{
    static TestApp()
    {
        // The test thread is a pool thread that blocks while it runs the UI queue, so timers get
        // pool threads of their own at once, as they do beside the phone's UI thread.
        System.Threading.ThreadPool.SetMinThreads(8, 8);
        PhoneHost.Start(() => new PhoneApp1.App(), false);
    }

    internal static T Find<T>(string name)
    {
        return (T)PhoneHost.Page.FindName(name);
    }

    internal static Keyboard Keyboard { get { return Find<Keyboard>("keyboard"); } }

    internal static void Tap(string name)
    {
        Assert.True(PhoneHost.Tap(name));
        PhoneHost.RunDispatcher(100);
    }

    internal static void Press(int code, int holdMilliseconds = 0)
    {
        Assert.True(PhoneHost.Key(code, holdMilliseconds));
        PhoneHost.RunDispatcher(100);
    }

    internal static double Top(System.Windows.UIElement element)
    {
        return element.TransformToVisual(PhoneHost.Page).Transform(new System.Windows.Point()).Y;
    }

    internal static void Fresh()
    {
        // Keys can be touched only while the keyboard is on the screen.
        if (!SIP.Instance.Visible)
            Keyboard.Show();
        PhoneHost.RunDispatcher(100);
        while (SIP.Instance.ActiveLayout.Id != LayoutId.Small)
            Press(SIP.Instance.ActiveLayout.Id == LayoutId.Capital ? 233 : 0);
        Keyboard.Dismiss();
        foreach (RTLTextBox box in new[] { Find<RTLTextBox>("textBlock"), Find<RTLTextBox>("rTLTextBox1") })
        {
            box.Defocus();
            box.RawText = "";
            box.Update();
        }
        PhoneHost.RunDispatcher(100);
    }

    internal static string[] Lines(RTLTextBlock block)
    {
        return block.textBlocksStackPanel.Children.Cast<TextBlock>().Select(t => t.Text).Where(t => t != "").ToArray();
    }
}
