// Runs in a process of its own: the theme is read once, when the keyboard is first built, and the
// app ends at most once.
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media;
using Arabic.Controls;
using Microsoft.Phone;
using Xunit;

public class LightThemeTests
{
    /// <summary>
    /// The static constructor starts the app once for the class, in the light theme, before either
    /// fact reads the page.
    /// </summary>
    static LightThemeTests()
    {
        PhoneHost.Start(() => new PhoneApp1.App(), true);
    }

    [Fact]
    public void WithTheLightThemeTheKeysImagesAndTheKeyboardsBackgroundTakeTheLightVariants()
    {
        Keyboard keyboard = (Keyboard)PhoneHost.Page.FindName("keyboard");
        Assert.Equal(Color.FromArgb(255, 223, 223, 223), ((SolidColorBrush)keyboard.Background).Color);
        // The keys' brush must be the application's light background brush itself, compared by
        // reference.
        Assert.Same(Application.Current.Resources["PhoneBackgroundBrush"], Key.BtnBrush);

        // foregroundColor is private, so it is read by reflection. Every key with an image, across
        // all layouts, must hold Black and have an image source.
        FieldInfo colour = typeof(KeyboardKey).GetField("foregroundColor", BindingFlags.NonPublic | BindingFlags.Instance);
        KeyboardKey[] withImages = SIP.Instance.Layouts.Values.SelectMany(l => l.KeyRows).SelectMany(r => r.Keys).Where(k => k.HasImage).ToArray();
        Assert.NotEmpty(withImages);
        Assert.All(withImages, key => Assert.Equal(ForegroundColors.Black, colour.GetValue(key)));
        Assert.All(withImages, key => Assert.NotNull(key.ImageSource));
    }

    [Fact]
    public void BackWithTheKeyboardAwayEndsTheApp()
    {
        // The keyboard must be away, so that Back leaves the page and ends the app.
        Assert.False(SIP.Instance.Visible);
        PhoneHost.Back();
        Assert.True(PhoneHost.Ended);
    }
}
