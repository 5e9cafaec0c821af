using Arabic.Controls;
using Xunit;

public class RTLTextBoxTests
{
    [Fact]
    public void SerializeThenDeSerializeRestoresTheTextOnceWithBackspacesDone()
    {
        RTLTextBox box = new RTLTextBox();
        box.RawText = "ضص\bس";
        box.Serialize("box.xml");
        box.RawText = "other";

        box.DeSerialize("box.xml");
        Assert.Equal("ضس", box.RawText);

        // The file is gone, and a missing file gives empty text.
        box.DeSerialize("box.xml");
        Assert.Equal("", box.RawText);
    }
}
