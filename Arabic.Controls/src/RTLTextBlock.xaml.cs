/*
 * Shows right-to-left text as a stack of one-line TextBlocks, reversing each line's characters so
 * it reads right to left; left-to-right lines are kept as they are. Setting Text stores the string
 * and calls ResetTextData, which either puts the whole string on one line or wraps it word by word,
 * measuring each candidate line through ActualWidth against MaxLineWidth. Lines are reused between
 * layouts: textBlocks and the stack panel's children stay index-aligned, and currentTextBlockIdx
 * marks the last line in use, with -1 meaning none.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Microsoft.Phone.Controls;
using Arabic.Utils;
using System.Collections.Generic;
using System.Text;
using System.Diagnostics.CodeAnalysis;

namespace Arabic.Controls
{
    public partial class RTLTextBlock : UserControl
    {
        private static Brush blackBrush = new SolidColorBrush(Color.FromArgb(255, 0, 0, 0));

        internal SuperString InternalText { get; set; }

        /// <summary>
        /// Uses the smaller of Width and MaxWidth when Width is positive, else MaxWidth, else
        /// Int32.MaxValue; Width 300 with MaxWidth 460 gives 300, and an unset Width (NaN fails the
        /// test) falls back to the 460 set in the constructor.
        /// </summary>
        private int MaxLineWidth
        {
            get
            {
                double maxLineWidth = Int32.MaxValue;
                if (this.Width > 0)
                    maxLineWidth = this.MaxWidth > this.Width ? this.Width : this.MaxWidth;
                else
                    maxLineWidth = this.MaxWidth > 0 ? this.MaxWidth : Int32.MaxValue;
                return (int)maxLineWidth;
            }
        }

        /// <summary>
        /// Throws while currentTextBlockIdx is -1, so AddTextBlock must run first.
        /// </summary>
        internal TextBlock CurrentTextBlock
        {
            get
            {
                return textBlocks[currentTextBlockIdx];
            }
        }

        /// <summary>
        /// Removes from the end down to the line after the current one, keeping the list and the
        /// panel children in step.
        /// </summary>
        private void ClearExtraTextBlocks()
        {
            for (int i = textBlocks.Count - 1; i > currentTextBlockIdx; i--)
            {
                textBlocks.RemoveAt(i);
                this.textBlocksStackPanel.Children.RemoveAt(i);
            }
        }

        /// <summary>
        /// Blanks every line in use and rewinds the index to -1 but keeps the TextBlocks for reuse;
        /// with no lines yet it does nothing.
        /// </summary>
        private void ClearTextBlocks(string text)
        {
            if (currentTextBlockIdx == -1)
                return;

            if (String.IsNullOrEmpty(text))
            {
                CurrentTextBlock.Foreground = blackBrush;
                CurrentTextBlock.Text = text;
            }
            while (currentTextBlockIdx >= 0)
            {
                CurrentTextBlock.Text = "";
                currentTextBlockIdx--;
            }
        }

        /// <summary>
        /// Moves to the next line and creates a TextBlock only when none is left to reuse, aligned
        /// by flow direction, as wide as this control and at least 30 high.
        /// </summary>
        private void AddTextBlock()
        {
            currentTextBlockIdx++;
            if (currentTextBlockIdx >= textBlocks.Count)
            {
                TextBlock tb = new TextBlock();

                if (this.FlowDirection == Arabic.Utils.FlowDirection.RightToLeft)
                {
                    tb.TextAlignment = System.Windows.TextAlignment.Right;
                }
                else
                {
                    tb.TextAlignment = System.Windows.TextAlignment.Left;
                }
                tb.Width = this.Width;
                tb.MinHeight = 30;
                textBlocks.Add(tb);
                this.textBlocksStackPanel.Children.Add(tb);
            }
        }

        private IList<TextBlock> textBlocks = new List<TextBlock>();
        private int currentTextBlockIdx = -1;

        public RTLTextBlock()
        {
            this.InitializeComponent();
            InternalText = new SuperString();
            LayoutRoot.Background = this.Background;
            this.MaxWidth = 460;
        }

        public TextWrapping TextWrapping
        {
            get
            {
                return (TextWrapping)base.GetValue(TextWrappingProperty);
            }
            set
            {
                base.SetValue(TextWrappingProperty, value);
            }
        }

        public Arabic.Utils.FlowDirection FlowDirection
        {
            get { return (Arabic.Utils.FlowDirection)GetValue(FlowDirectionProperty); }
            set { SetValue(FlowDirectionProperty, value); }
        }

        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
        }

        public String Text
        {
            get { return (String)GetValue(TextProperty); }
            set { SetValue(TextProperty, value); }
        }

        /// <summary>
        /// A right-to-left line is reversed so that it reads right to left; a left-to-right line is
        /// kept as it is.
        /// </summary>
        private string LineForDisplay(string line)
        {
            return this.FlowDirection == Arabic.Utils.FlowDirection.RightToLeft ? StringHelper.ReverseString(line) : line;
        }

        /// <summary>
        /// Lines beyond the first are blanked by ClearTextBlocks but stay in the panel.
        /// </summary>
        private void NoWrapText()
        {
            string text = InternalText.DisplayText;

            ClearTextBlocks(text);

            AddTextBlock();
            
            string reversedText = LineForDisplay(text);
            
            CurrentTextBlock.Text = reversedText;
        }

        private void WrapText()
        {
            string text = InternalText.DisplayText;

            ClearTextBlocks(text);

            int currentFirstIndex = 0;
            int currentLastIndex = 0;
            string nextWord = null;
            StringBuilder builder = new StringBuilder();
            AddTextBlock();
            // currentFirstIndex moves on only after a word is kept, so a word that overflows is
            // read again as the first word of the next line.
            while ((nextWord = StringHelper.GetNextWord(text, currentFirstIndex, out currentLastIndex)) != null)
            {
                bool hasNewLineTrailer = false;
                // A word ending in a carriage return is kept without it, and the flag starts a new
                // line after it.
                if (nextWord.EndsWith("\r"))
                {
                    nextWord = nextWord.Substring(0, nextWord.Length - 1);
                    hasNewLineTrailer = true;
                }
                builder.Append(nextWord);
                
                CurrentTextBlock.Text = LineForDisplay(builder.ToString());
                // ActualWidth is read right after Text is set, so the measured width of the
                // candidate line decides the break.
                if (CurrentTextBlock.ActualWidth > MaxLineWidth)
                {
                    // Searches for a space before the final character; -1 means the line holds a
                    // single word wider than the line.
                    int lastIndex = builder.ToString().LastIndexOf(' ', builder.Length-2);
                    if (lastIndex == -1)
                    {
                        // A single too-wide word is cut one character at a time until it fits, and
                        // the start index then moves on by the characters kept.
                        while (CurrentTextBlock.ActualWidth > MaxLineWidth)
                        {
                            builder.Remove(builder.Length - 1, 1);
                            CurrentTextBlock.Text = builder.ToString();
                        }
                        currentFirstIndex = builder.Length + currentFirstIndex;
                    }
                    else
                    {
                        // Drops the overflowing word, keeping the earlier words on this line.
                        builder.Remove(lastIndex, builder.Length - lastIndex);
                    }
                    // A new line is started here anyway, and a dropped word with a carriage return
                    // carries it again when it is read next.
                    hasNewLineTrailer = false;
                    string reversedText = LineForDisplay(builder.ToString());
                    
                    CurrentTextBlock.Text = reversedText;

                    builder = new StringBuilder();
                    AddTextBlock();
                }
                else
                {
                    currentFirstIndex = currentLastIndex;
                }
                if (hasNewLineTrailer)
                {
                    builder = new StringBuilder();
                    AddTextBlock();
                }
            }
            // Removes lines left over from a longer earlier text.
            ClearExtraTextBlocks();
        }

        public void ResetTextData()
        {
            // Empty text always takes the one-line path, even when wrapping is on.
            if (TextWrapping == TextWrapping.Wrap && !String.IsNullOrEmpty((String)InternalText))
                WrapText();
            else
                NoWrapText();
        }

        private static void OnWrappingPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RTLTextBlock b = (d as RTLTextBlock);
            b.ResetTextData();
        }

        /// <summary>
        /// Only realigns the lines already shown; the text is not laid out again.
        /// </summary>
        private static void OnFlowDirectionPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RTLTextBlock b = (d as RTLTextBlock);
            foreach (var textblock in b.textBlocks)
            {
                if ((Arabic.Utils.FlowDirection)e.NewValue == Arabic.Utils.FlowDirection.RightToLeft)
                {
                    textblock.TextAlignment = System.Windows.TextAlignment.Right;
                }
                else
                {
                    textblock.TextAlignment = System.Windows.TextAlignment.Left;
                }
            }
        }

        /// <summary>
        /// Wrapping defaults to Wrap and flow direction to right-to-left; only a wrapping change
        /// lays the text out again.
        /// </summary>
        public static readonly DependencyProperty TextWrappingProperty = DependencyProperty.Register("TextWrapping", typeof(TextWrapping), typeof(RTLTextBlock), new PropertyMetadata(TextWrapping.Wrap, OnWrappingPropertyChanged));

        public static readonly DependencyProperty FlowDirectionProperty =
            DependencyProperty.Register("FlowDirection", typeof(Arabic.Utils.FlowDirection), typeof(RTLTextBlock), new PropertyMetadata(Arabic.Utils.FlowDirection.RightToLeft, OnFlowDirectionPropertyChanged));

        public static readonly DependencyProperty TextProperty =
            DependencyProperty.Register("Text", typeof(String), typeof(RTLTextBlock), new PropertyMetadata(OnTextPropertyChanged));

        private static void OnTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            RTLTextBlock txt = (d as RTLTextBlock);

            // The new value is turned into a string before it is stored, then laid out at once.
            txt.InternalText = (SuperString)e.NewValue.ToString();
            txt.ResetTextData();
        }

        private void LayoutRoot_Loaded(object sender, RoutedEventArgs e)
        {
            LayoutRoot.Background = this.Background;
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            // Keeps every line as wide as the control, so right-aligned lines share one right
            // edge.
            foreach (var textblock in textBlocks)
            {
                textblock.Width = this.Width;
                textblock.MaxWidth = this.MaxWidth;
            }
        }
    }
}
