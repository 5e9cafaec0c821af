/*
 * Checks how RTLTextBlock splits its text into TextBlock lines in textBlocksStackPanel: wrapping
 * to the width with words kept whole, cutting a word longer than a line, reversing each
 * right-to-left line, and aligning the lines to match FlowDirection. Lines are read back through
 * TestApp.Lines, which skips empty TextBlocks.
 */
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Arabic.Controls;
using Xunit;

public class RTLTextBlockTests
{
    // Each character is half the font size (20) wide, so a line of 100 holds ten.
    static RTLTextBlock Block(string text, TextWrapping wrapping = TextWrapping.Wrap)
    {
        RTLTextBlock block = new RTLTextBlock { Width = 100, TextWrapping = wrapping };
        block.Text = text;
        return block;
    }

    [Fact]
    public void LongTextIsLaidOutInLinesThatFitWithWordsWholeAndEachLineReversed()
    {
        // "aaaa bbbb" is 9 characters and fits in ten; adding " cccc" would make 14, so cccc moves
        // to a second line.
        Assert.Equal(new[] { "bbbb aaaa", "cccc" }, TestApp.Lines(Block("aaaa bbbb cccc")));
    }

    [Fact]
    public void AWordWiderThanTheLineIsCutAndGoesOnOnTheNextLine()
    {
        // The 14 letters have no space, so the first ten fill a line and are reversed letter by
        // letter, and the last four go on the next line.
        Assert.Equal(new[] { "jihgfedcba", "nmlk" }, TestApp.Lines(Block("abcdefghijklmn")));
    }

    [Fact]
    public void NoWrapKeepsOneLine()
    {
        Assert.Equal(new[] { "cccc bbbb aaaa" }, TestApp.Lines(Block("aaaa bbbb cccc", TextWrapping.NoWrap)));
    }

    [Theory]
    [InlineData(TextWrapping.Wrap, new[] { "abcd efgh", "ijkl" })]
    [InlineData(TextWrapping.NoWrap, new[] { "abcd efgh ijkl" })]
    public void LeftToRightLinesAreNotReversed(TextWrapping wrapping, string[] lines)
    {
        // FlowDirection here is the library's own Arabic.Utils type, not the one in
        // System.Windows.
        RTLTextBlock block = new RTLTextBlock { Width = 100, TextWrapping = wrapping, FlowDirection = Arabic.Utils.FlowDirection.LeftToRight };
        block.Text = "abcd efgh ijkl";
        Assert.Equal(lines, TestApp.Lines(block));
    }

    [Fact]
    public void AFlowDirectionChangeRealignsTheLines()
    {
        RTLTextBlock block = Block("aaaa bbbb cccc");
        // Right to left is the default, so every line starts out right-aligned.
        Assert.All(block.textBlocksStackPanel.Children.Cast<TextBlock>(), line => Assert.Equal(TextAlignment.Right, line.TextAlignment));
        block.FlowDirection = Arabic.Utils.FlowDirection.LeftToRight;
        Assert.All(block.textBlocksStackPanel.Children.Cast<TextBlock>(), line => Assert.Equal(TextAlignment.Left, line.TextAlignment));
    }
}
