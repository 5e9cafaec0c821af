/*
 * Drives the phone app's on-screen keyboard through TestApp and PhoneHost and checks typing into
 * the focused box, dropping Enter, defocus, the key preview, key sounds, backspace repeat, layout
 * switching, sliding the keyboard in and out, landscape sizing and the SIP's special keys. Keys
 * are pressed by their platform key code, and the dispatcher is run for a set time so that timers
 * and animations finish before anything is asserted. The page and the SIP.Instance singleton are
 * shared by every test, so each UI test starts from TestApp.Fresh, and the orientation test puts
 * portrait back in a finally block.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using Arabic.Controls;
using Microsoft.Phone;
using Microsoft.Phone.Controls;
using Microsoft.Xna.Framework.Audio;
using Xunit;

public class KeyboardTests
{
    /// <summary>
    /// The RTLTextBox named "textBlock" is looked up on the page on every read, not held in a
    /// field.
    /// </summary>
    static RTLTextBox Box { get { return TestApp.Find<RTLTextBox>("textBlock"); } }

    [Fact]
    public void TypingAppendsToTheFocusedBoxRightToLeftAndMovesTheCursor()
    {
        TestApp.Fresh();
        TestApp.Tap("textBlock");
        // Each code is a character of the asserted RawText: the first letter, a space, the second
        // letter, a carriage return and the third letter.
        foreach (int code in new[] { 1590, 32, 1589, 13, 1587 })
            TestApp.Press(code);

        Assert.Equal("ض ص\rس", Box.RawText);
        // The return starts a second displayed line, and the first line shows its two words in
        // reversed order.
        Assert.Equal(new[] { "ص ض", "س" }, TestApp.Lines(Box.internalTextBlock));
        // Right to left the cursor starts 72 in from the right edge and moves left by the text's width.
        Assert.Equal(460 - 72 - 10, Box.cursorPositionTransform.X);
    }

    [Fact]
    public void EnterIsDroppedWhereAcceptsReturnIsFalse()
    {
        TestApp.Fresh();
        TestApp.Tap("rTLTextBox1");
        // 13 is the return code; the box keeps only the letter typed after it.
        TestApp.Press(13);
        TestApp.Press(1590);
        Assert.Equal("ض", TestApp.Find<RTLTextBox>("rTLTextBox1").RawText);
    }

    [Fact]
    public void AfterDefocusTheBoxTakesNoKeys()
    {
        TestApp.Fresh();
        TestApp.Tap("textBlock");
        List<int> released = new List<int>();
        // The listener records every key release, which shows that the keyboard still handles the
        // press even though the box no longer takes it.
        Key.KeyDownEventHandler listener = (sender, e) => released.Add(e.PlatformkeyCode);
        TestApp.Keyboard.KeyUp += listener;
        Box.Defocus();
        TestApp.Press(1590);
        TestApp.Keyboard.KeyUp -= listener;

        Assert.Equal(new[] { 1590 }, released);
        Assert.Equal("", Box.RawText);
    }

    [Fact]
    public void ThePreviewStandsOverTheKeyUntil50MillisecondsAfterTheRelease()
    {
        TestApp.Fresh();
        TestApp.Tap("textBlock");
        Keyboard keyboard = TestApp.Keyboard;
        // Finds the on-screen key by walking each row StackPanel and matching the PlatformkeyCode
        // of the key's DataContext.
        Key key = keyboard.stackPanel.Children.Cast<StackPanel>().SelectMany(row => row.Children.Cast<Key>())
            .First(k => ((KeyboardKey)k.DataContext).PlatformkeyCode == 1590);
        // The preview is a Key held as the first child of the keyboard's canvas.
        Key preview = (Key)keyboard.canvas.Children[0];

        // Called directly rather than through TestApp.Press, so the dispatcher has not yet run and
        // the preview is still showing.
        Assert.True(PhoneHost.Key(1590, 0));
        Point at = key.TransformToVisual(keyboard.canvas).Transform(new Point());
        Assert.Equal(1, preview.Opacity);
        Assert.Same(key.DataContext, preview.DataContext);
        // The preview sits 0.3 of the 40-wide key to the left and a key height plus 10% above it;
        // with the key at (100, 200) that gives a left of 88 and a top of 120.8.
        Assert.Equal(at.X - 40 * 0.3, Canvas.GetLeft(preview), 6);
        Assert.Equal(at.Y - 72 - 72 * 0.1, Canvas.GetTop(preview), 6);

        // 150 ms covers the 50 ms delay after the release, after which the preview's opacity is
        // back at 0.
        PhoneHost.RunDispatcher(150);
        Assert.Equal(0, preview.Opacity);
    }

    // Every key press plays one of them, so the typing tests fail if playing does.
    [Fact]
    public void TheTapFunctionAndSpacebarSoundsLoadFromTheEmbeddedFiles()
    {
        foreach (string name in new[] { "effectNormal", "effectSpecial", "effectSpacebar" })
        {
            // The sounds are private static fields on Key, read by reflection; a duration above
            // zero shows that the file loaded.
            FieldInfo field = typeof(Key).GetField(name, BindingFlags.NonPublic | BindingFlags.Static);
            Assert.True(((SoundEffect)field.GetValue(null)).Duration > TimeSpan.Zero);
        }
    }

    [Fact]
    public void BackspaceRemovesAtOnceThenRepeatsFasterFromTheEighthRepeatUntilReleased()
    {
        TestApp.Fresh();
        TestApp.Tap("textBlock");
        // 40 characters are more than the long hold can remove, so the box never empties and the
        // count stays exact.
        Box.RawText = new string('ض', 40);
        Box.Update();

        // A tap removes one at once.
        PhoneHost.Key(8, 0);
        // 300 ms with the key already released shows that a tap removes one character and does not
        // repeat.
        PhoneHost.RunDispatcher(300);
        Assert.Equal(39, Box.internalTextBlock.InternalText.DisplayText.Length);

        // Held 3 s: at once, then every 200 ms to the eighth repeat at 1600 ms, then every 100 ms,
        // so the second half of the hold removes about 15 to the first half's 8. Timers run late
        // on a loaded machine, so the halves are compared with each other.
        List<long> removals = new List<long>();
        Stopwatch clock = Stopwatch.StartNew();
        Key.KeyDownEventHandler listener = (sender, e) => removals.Add(clock.ElapsedMilliseconds);
        TestApp.Keyboard.KeyUp += listener;
        PhoneHost.Key(8, 3000);
        PhoneHost.RunDispatcher(300);
        TestApp.Keyboard.KeyUp -= listener;
        // The stopwatch starts just before the hold, so 1500 ms splits it in half; about 8
        // removals against 15 clears the 1.4 factor with room for timers that run late.
        int firstHalf = removals.Count(t => t < 1500), secondHalf = removals.Count - firstHalf;
        Assert.True(secondHalf > firstHalf * 1.4, firstHalf + " then " + secondHalf);
        // Each KeyUp the listener records stands for one removed character.
        Assert.Equal(39 - removals.Count, Box.internalTextBlock.InternalText.DisplayText.Length);
        PhoneHost.RunDispatcher(400);
        // Another 400 ms removes nothing more, so the repeat stopped at the release.
        Assert.Equal(39 - removals.Count, Box.internalTextBlock.InternalText.DisplayText.Length);
    }

    [Fact]
    public void ShiftSymAndSym2SwitchLayoutsAndEachLayoutsRowsAreBuiltOnce()
    {
        TestApp.Fresh();
        TestApp.Tap("textBlock");
        Func<List<UIElement>> shown = () => TestApp.Keyboard.stackPanel.Children.ToList();
        List<UIElement> small = shown();

        // Each step pairs a code with the layout expected after it. Traced from Small: 233 gives
        // Capital, 0 gives Symbols1, 0 gives Capital again, 233 gives Small, 0 gives Symbols1, 380
        // gives Symbols2, 380 gives Symbols1 and 0 gives Small, so 0 leads back to whichever
        // letter layout was left.
        var steps = new[]
        {
            Tuple.Create(233, LayoutId.Capital), Tuple.Create(0, LayoutId.Symbols1), Tuple.Create(0, LayoutId.Capital),
            Tuple.Create(233, LayoutId.Small), Tuple.Create(0, LayoutId.Symbols1), Tuple.Create(380, LayoutId.Symbols2),
            Tuple.Create(380, LayoutId.Symbols1), Tuple.Create(0, LayoutId.Small)
        };
        Dictionary<LayoutId, List<UIElement>> rows = new Dictionary<LayoutId, List<UIElement>> { { LayoutId.Small, small } };
        foreach (var step in steps)
        {
            TestApp.Press(step.Item1);
            Assert.Equal(step.Item2, SIP.Instance.ActiveLayout.Id);
            List<UIElement> now = shown();
            Assert.Equal(SIP.Instance.ActiveLayout.KeyRows.Count, now.Count);
            // A layout seen before must show the very same row elements, and a new one must share
            // none with any layout already built.
            if (rows.ContainsKey(step.Item2))
                Assert.Equal(rows[step.Item2], now);
            else
                Assert.DoesNotContain(now, row => rows.Values.Any(built => built.Contains(row)));
            rows[step.Item2] = now;
        }
    }

    [Fact]
    public void ShowDismissAndHideSlideTheKeyboardAndRaiseTheirEvents()
    {
        TestApp.Fresh();
        Keyboard keyboard = TestApp.Keyboard;
        int shows = 0, hides = 0;
        EventHandler show = (s, e) => shows++, hide = (s, e) => hides++;
        keyboard.KeyboardShow += show;
        keyboard.KeyboardHide += hide;

        keyboard.Show();
        PhoneHost.RunDispatcher(100);
        Assert.True(SIP.Instance.Visible);
        Assert.Equal(-keyboard.Height, keyboard.keyboardTransform.Y);
        keyboard.Dismiss();
        PhoneHost.RunDispatcher(100);
        Assert.False(SIP.Instance.Visible);
        Assert.Equal(keyboard.Height, keyboard.keyboardTransform.Y);
        keyboard.Hide();
        Assert.Equal(keyboard.Height, keyboard.keyboardTransform.Y);
        PhoneHost.RunDispatcher(100);
        Assert.Equal(-keyboard.Height, keyboard.keyboardTransform.Y);
        Assert.True(SIP.Instance.Visible);

        keyboard.KeyboardShow -= show;
        keyboard.KeyboardHide -= hide;
        // Two of each event are expected in all, counted across Show, Dismiss and Hide.
        Assert.Equal(new[] { 2, 2 }, new[] { shows, hides });
    }

    [Fact]
    public void InLandscapeEveryLayoutsKeysAreWiderAndLowerAndTheKeyboardFollows()
    {
        TestApp.Fresh();
        // Collects the keys of every layout, not only the one on screen, and keeps their portrait
        // widths.
        KeyboardKey[] keys = SIP.Instance.Layouts.Values.SelectMany(l => l.KeyRows).SelectMany(r => r.Keys).ToArray();
        double[] widths = keys.Select(k => k.Width).ToArray();
        try
        {
            ApplicationGlobals.Instance.Orientation = PageOrientation.LandscapeLeft;
            // The handler is called directly with null arguments after the orientation global is
            // set.
            TestApp.Keyboard.Keyboard__OrientationChanged(null, null);

            for (int i = 0; i < keys.Length; i++)
            {
                // A key 40 wide becomes 60.44; every key's height becomes 51.84, compared to 6
                // decimal places.
                Assert.Equal(widths[i] * 1.511, keys[i].Width, 6);
                Assert.Equal(72 * 0.72, keys[i].Height, 6);
            }
            // 480 × 1.511 = 725.28 wide, and four rows of 51.84 make 207.36 high.
            Assert.Equal(480 * 1.511, SIP.Instance.Width, 6);
            Assert.Equal(4 * 72 * 0.72, SIP.Instance.Height, 6);
            Assert.Equal(SIP.Instance.Height, TestApp.Keyboard.Height);
        }
        finally
        {
            // Portrait is put back even when an assertion fails, so later tests see portrait
            // sizes.
            ApplicationGlobals.Instance.Orientation = PageOrientation.Portrait;
            TestApp.Keyboard.Keyboard__OrientationChanged(null, null);
        }
        // The widths must return exactly to their portrait values.
        Assert.Equal(widths, keys.Select(k => k.Width));
    }

    [Fact]
    public void SipRejectsAnUnknownLayoutAndKnowsItsSixSpecialKeys()
    {
        Assert.Throws<ArgumentException>(() => SIP.Instance.SwitchLayout((LayoutId)42));
        // The six special codes are space, backspace, Shift (233), Sym (0), Enter and Sym2 (380).
        foreach (int code in new[] { 32, 8, 233, 0, 13, 380 })
            Assert.True(SIP.Instance.IsSpecialKey(new KeyboardKey("", "CONTROL", code, 40, 72, 0, "")));
        foreach (int code in new[] { 1590, 48, 9 })
            Assert.False(SIP.Instance.IsSpecialKey(new KeyboardKey("", "EN", code, 40, 72, 0, "")));
    }
}
