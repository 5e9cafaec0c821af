using Arabic.Controls;
using Xunit;

public class ArabicShapeTests
{
    [Theory]
    [InlineData("بيت", "ﺖﻴﺑ")]   // first, middle and last forms
    [InlineData("ماء", "ﺀﺎﻣ")]   // alef joins only to the letter before it, hamza stands alone
    [InlineData("بئر", "ﺮﺌﺑ")]   // yeh with hamza joins on both sides
    [InlineData("شيء", "ﺀﻲﺷ")]   // nothing joins to hamza, so the yeh before it ends
    public void LettersTakeTheirFormsByPositionInDisplayOrder(string text, string shown)
    {
        Assert.Equal(shown, new ArabicShape().DisplayArabic(text));
    }

    [Fact]
    public void RunsOfDigitsKeepTheirReadingOrder()
    {
        Assert.Equal("345 ﺏ 12", new ArabicShape().DisplayArabic("12 ب 345"));
    }

    [Fact]
    public void OneCharacterComesBackAsItIs()
    {
        Assert.Equal("ب", new ArabicShape().DisplayArabic("ب"));
    }
}
