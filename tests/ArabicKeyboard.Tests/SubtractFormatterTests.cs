/*
 * Checks that SubtractFormatter subtracts a numeric string parameter from the value, returns the
 * value unchanged when the parameter does not parse, reads the number in the culture passed to
 * Convert, and throws from ConvertBack.
 */
using System;
using System.Globalization;
using Arabic.Controls;
using Xunit;

public class SubtractFormatterTests
{
    [Fact]
    public void SubtractsANumericParameterAndIgnoresAnyOther()
    {
        SubtractFormatter formatter = new SubtractFormatter();
        // 480 − 12 = 468.
        Assert.Equal(468.0, formatter.Convert(480.0, typeof(double), "12", null));
        Assert.Equal(480.0, formatter.Convert(480.0, typeof(double), "twelve", null));
    }

    [Fact]
    public void TheParameterIsReadInTheBindingsCultureNotTheThreads()
    {
        CultureInfo thread = CultureInfo.CurrentCulture;
        try
        {
            // In de-DE the comma is the decimal separator, so the thread culture would not read
            // "12.5" as 12.5; read in en-US it is, and 480 − 12.5 = 467.5.
            CultureInfo.CurrentCulture = new CultureInfo("de-DE");
            Assert.Equal(467.5, new SubtractFormatter().Convert(480.0, typeof(double), "12.5", new CultureInfo("en-US")));
        }
        finally
        {
            CultureInfo.CurrentCulture = thread;
        }
    }

    [Fact]
    public void ConvertBackIsNotSupported()
    {
        Assert.Throws<NotSupportedException>(() => new SubtractFormatter().ConvertBack(468.0, typeof(double), "12", null));
    }
}
