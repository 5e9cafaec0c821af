/*
 * Drives the login page as a user would, through PhoneHost and the TestApp helpers, and checks the
 * printed screen, which box has focus and its colour, the keyboard sliding in and out, and the
 * text that key codes type. Each fact calls TestApp.Fresh before it starts.
 */
using System.Windows.Shapes;
using Arabic.Controls;
using Microsoft.Phone;
using Xunit;

public class AppTests
{
    [Fact]
    public void TheLoginPageShowsItsLabelsBoxesListAndButtonWithNoKeyboardInView()
    {
        TestApp.Fresh();
        string screen = PhoneHost.Screen();

        Assert.Contains("\"مدختسملا مسأ\"", screen);
        Assert.Contains("\"رورملا ةملك\"", screen);
        Assert.Contains("- إختبار عربي\n", screen);
        Assert.Contains("- ﻲﺑﺮﻋ ﺭﺎﺒﺘﺧﺇ\n", screen);
        Assert.Contains("btnClose Button at 230,200 size 230x0 [ﻝﻮﺧﺩ]", screen);
        // A top at or below 800, the screen's height, means the keyboard is out of view.
        Assert.True(TestApp.Top(TestApp.Keyboard) >= 800);
    }

    [Fact]
    public void TappingABoxGivesItTheKeysAndSlidesTheKeyboardIntoView()
    {
        TestApp.Fresh();
        RTLTextBox user = TestApp.Find<RTLTextBox>("textBlock"), password = TestApp.Find<RTLTextBox>("rTLTextBox1");

        TestApp.Tap("textBlock");
        Assert.True(user.Focused);
        Assert.Equal(ApplicationGlobals.TextboxEditBrush, user.border.Background);
        // Once shown, the keyboard sits flush on the bottom edge, and the padding rectangle grows
        // to the keyboard's height.
        Assert.Equal(800 - TestApp.Keyboard.Height, TestApp.Top(TestApp.Keyboard));
        Assert.Equal(TestApp.Keyboard.Height, TestApp.Find<Rectangle>("PaddingRectangle").Height);

        TestApp.Tap("rTLTextBox1");
        Assert.True(password.Focused);
        Assert.False(user.Focused);
        Assert.Equal(ApplicationGlobals.TextboxBrush, user.border.Background);
        // Key code 1590 must reach only the focused password box, leaving the user box empty.
        TestApp.Press(1590);
        Assert.Equal(new[] { "", "ض" }, new[] { user.RawText, password.RawText });
    }

    [Fact]
    public void TappingAboveTheKeyboardOrBackSlidesItAwayAndLeavesBothBoxesIdle()
    {
        TestApp.Fresh();
        RTLTextBox[] boxes = { TestApp.Find<RTLTextBox>("textBlock"), TestApp.Find<RTLTextBox>("rTLTextBox1") };
        // The same check runs twice: first by tapping a label above the keyboard, then by pressing
        // Back. Back while the keyboard is up must hide it without ending the app.
        foreach (bool back in new[] { false, true })
        {
            TestApp.Tap(back ? "rTLTextBox1" : "textBlock");
            Assert.True(SIP.Instance.Visible);
            if (back)
                PhoneHost.Back();
            else
                TestApp.Tap("lblUserName");
            // This lets the slide-away run on the UI thread's queue before the keyboard is
            // checked.
            PhoneHost.RunDispatcher(100);
            Assert.False(SIP.Instance.Visible);
            Assert.True(TestApp.Top(TestApp.Keyboard) >= 800);
            Assert.Equal(0, TestApp.Find<Rectangle>("PaddingRectangle").Height);
            Assert.All(boxes, box => Assert.False(box.Focused));
        }
        Assert.False(PhoneHost.Ended);

        // Tapped again, the box takes each key once.
        TestApp.Tap("rTLTextBox1");
        TestApp.Press(1576);
        Assert.Equal("ب", boxes[1].RawText);
    }
}
