using System;
using Arabic.Controls;
using Xunit;

public class SubtractFormatterTests
{
    [Fact]
    public void SubtractsANumericParameterAndIgnoresAnyOther()
    {
        SubtractFormatter formatter = new SubtractFormatter();
        Assert.Equal(468.0, formatter.Convert(480.0, typeof(double), "12", null));
        Assert.Equal(480.0, formatter.Convert(480.0, typeof(double), "twelve", null));
    }

    [Fact]
    public void ConvertBackIsNotSupported()
    {
        Assert.Throws<NotSupportedException>(() => new SubtractFormatter().ConvertBack(468.0, typeof(double), "12", null));
    }
}
