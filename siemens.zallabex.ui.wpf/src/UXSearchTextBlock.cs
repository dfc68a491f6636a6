/*
 * Splits the Text string into WPF Runs so that each case-insensitive occurrence of SearchText is
 * drawn with the selection brushes and the match at SelectedTextIndex gets its own background. The
 * runs go into a UXSelectTextBlock named PART_HighlightTextblock, which is fetched from the
 * control template in OnApplyTemplate. Changes to Text, SearchText or SelectedTextIndex each
 * rebuild every run through ProcessTextChanged. Nothing is drawn until the template part has been
 * found. Each rebuild also writes the number of matches back into SearchMatchCount.
 */
using siemens.zallabex.ui.fonts;
using System;
using System.Diagnostics.CodeAnalysis;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;

namespace siemens.zallabex.ui.wpf
{

    /// <summary>
    /// UXSearchTextBlock
    /// </summary>
    public class UXSearchTextBlock : Control
    {
        /// <summary>
        /// HighlightTextBlockName
        /// </summary>
        private const string HighlightTextBlockName = "PART_HighlightTextblock";

        /// <summary>
        /// Template part that receives the generated runs; it stays null until OnApplyTemplate
        /// finds a part of this type, and every rebuild is skipped while it is null.
        /// </summary>
        private UXSelectTextBlock highlightTextBlock;

        /// <summary>
        /// SearchTextProperty
        /// </summary>
        public static readonly DependencyProperty SearchTextProperty;

        /// <summary>
        /// SearchMatchCountProperty
        /// </summary>
        public static readonly DependencyProperty SearchMatchCountProperty;

        /// <summary>
        /// HighlightSelectedTextBackgroundProperty
        /// </summary>
        public static readonly DependencyProperty HighlightSelectedTextBackgroundProperty;

        /// <summary>
        /// SelectTextBackgroundProperty
        /// </summary>
        public static readonly DependencyProperty SelectTextBackgroundProperty;

        /// <summary>
        /// SelectTextForegroundProperty
        /// </summary>
        public static readonly DependencyProperty SelectTextForegroundProperty;

        /// <summary>
        /// SelectedTextIndexProperty
        /// </summary>
        public static readonly DependencyProperty SelectedTextIndexProperty;

        /// <summary>
        /// TextProperty
        /// </summary>
        public static readonly DependencyProperty TextProperty;

        /// <summary>
        /// TextWrappingProperty
        /// </summary>
        public static readonly DependencyProperty TextWrappingProperty;

        /// <summary>
        /// TextTrimmingProperty
        /// </summary>
        public static readonly DependencyProperty TextTrimmingProperty;

        /// <summary>
        /// TextBlockStyleProperty
        /// </summary>
        public static readonly DependencyProperty TextBlockStyleProperty;

        /// <summary>
        /// Static Constructor
        /// </summary>
        static UXSearchTextBlock()
        {
            // The change callback rebuilds the runs from the current Text, so a new search term
            // shows at once.
            SearchTextProperty = DependencyProperty.Register(
                "SearchText",
                typeof(string),
                typeof(UXSearchTextBlock),
                new PropertyMetadata(string.Empty, OnValueChanged));
            // An output written by ProcessTextChanged; any value set from outside is overwritten
            // on the next rebuild that reaches the search step.
            SearchMatchCountProperty = DependencyProperty.Register(
                "SearchMatchCount",
                typeof(int),
                typeof(UXSearchTextBlock),
                new PropertyMetadata(0));
            HighlightSelectedTextBackgroundProperty = DependencyProperty.Register(
                "HighlightSelectedTextBackground",
                typeof(Brush),
                typeof(UXSearchTextBlock),
                new PropertyMetadata(Brushes.Black));
            SelectTextBackgroundProperty = DependencyProperty.Register(
                "SelectTextBackground",
                typeof(Brush),
                typeof(UXSearchTextBlock),
                new PropertyMetadata(Brushes.Black));
            SelectTextForegroundProperty = DependencyProperty.Register(
                "SelectTextForeground",
                typeof(Brush),
                typeof(UXSearchTextBlock),
                new PropertyMetadata(Brushes.Black));
            // Zero-based position of the match to mark with HighlightSelectedTextBackground among
            // all matches in Text; the default -1 marks none, and changing it also rebuilds the
            // runs.
            SelectedTextIndexProperty = DependencyProperty.Register(
                "SelectedTextIndex",
                typeof(int),
                typeof(UXSearchTextBlock),
                new PropertyMetadata(-1,OnValueChanged));
            
            // Shares the TextBlock Text property identity but gives this type its own empty
            // default and a callback that rebuilds from the new value.
            TextProperty = TextBlock.TextProperty.AddOwner(
                typeof(UXSearchTextBlock),
                new PropertyMetadata(string.Empty, OnTextPropertyChanged));
            // Wrapping, trimming, the brushes and the style have no change callback, so setting
            // them does not rebuild the runs; runs already built keep the brushes they were given.
            TextWrappingProperty = DependencyProperty.Register(
                "TextWrapping",
                typeof(TextWrapping),
                typeof(UXSearchTextBlock),
                new PropertyMetadata(TextWrapping.NoWrap));
            TextTrimmingProperty = DependencyProperty.Register(
                "TextTrimming",
                typeof(TextTrimming),
                typeof(UXSearchTextBlock),
                new PropertyMetadata(TextTrimming.CharacterEllipsis));
            // This default Style instance is created once in static metadata, so every control
            // that never sets TextBlockStyle shares it.
            TextBlockStyleProperty = DependencyProperty.Register(
                "TextBlockStyle",
                typeof(Style),
                typeof(UXSearchTextBlock),
                 new PropertyMetadata(new Style(typeof(TextBlock))));

            // Makes WPF look up the default template by this type, which is where
            // PART_HighlightTextblock must be defined.
            DefaultStyleKeyProperty.OverrideMetadata(
                typeof(UXSearchTextBlock),
                new FrameworkPropertyMetadata(typeof(UXSearchTextBlock)));
        
    }

        /// <summary>
        /// Gets or sets the SearchText
        /// </summary>
        public string SearchText
        {
            get
            {
                return (string)GetValue(SearchTextProperty);
            }
            set
            {
                SetValue(SearchTextProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the SearchMatchCount
        /// </summary>
        public int SearchMatchCount
        {
            get
            {
                return (int)GetValue(SearchMatchCountProperty);
            }
            set
            {
                SetValue(SearchMatchCountProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the HighlightSelectedTextBackground
        /// </summary>
        public Brush HighlightSelectedTextBackground
        {
            get
            {
                return (Brush)GetValue(HighlightSelectedTextBackgroundProperty);
            }
            set
            {
                SetValue(HighlightSelectedTextBackgroundProperty,
                    value);
            }
        }

        /// <summary>
        /// Gets or sets the SelectTextBackground
        /// </summary>
        public Brush SelectTextBackground
        {
            get
            {
                return (Brush)GetValue(SelectTextBackgroundProperty);
            }
            set
            {
                SetValue(SelectTextBackgroundProperty,
                    value);
            }
        }

        /// <summary>
        /// Gets or sets the SelectTextForeground
        /// </summary>
        public Brush SelectTextForeground
        {
            get
            {
                return (Brush)GetValue(SelectTextForegroundProperty);
            }
            set
            {
                SetValue(SelectTextForegroundProperty,
                    value);
            }
        }

        /// <summary>
        /// Gets or sets the SelectedTextIndex
        /// </summary>
        public int SelectedTextIndex
        {
            get
            {
                return (int)GetValue(SelectedTextIndexProperty);
            }
            set
            {
                SetValue(SelectedTextIndexProperty, value);
            }
        }

        private static void OnValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var siemensUXSearchTextBlock = (UXSearchTextBlock)d;
            // Reads Text from the property because the changed value here is the search term or
            // the index, not the text.
            siemensUXSearchTextBlock.ProcessTextChanged(siemensUXSearchTextBlock.Text);
        }

        /// <summary>
        /// Gets or sets the Text
        /// </summary>
        public string Text
        {
            get
            {
                return (string)GetValue(TextProperty);
            }
            set
            {
                SetValue(TextProperty, value);
            }
        }

        private static void OnTextPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var siemensUXSearchTextBlock = (UXSearchTextBlock)d;
            // Uses the incoming value, since this callback fires for the Text property itself; a
            // non-string or null becomes null and clears the runs.
            siemensUXSearchTextBlock.ProcessTextChanged(e.NewValue as string);
        }

        /// <summary>
        /// Gets or sets the TextWrapping
        /// </summary>
        public TextWrapping TextWrapping
        {
            get
            {
                return (TextWrapping)GetValue(TextWrappingProperty);
            }
            set
            {
                SetValue(TextWrappingProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the TextTrimming
        /// </summary>
        public TextTrimming TextTrimming
        {
            get
            {
                return (TextTrimming)GetValue(TextTrimmingProperty);
            }
            set
            {
                SetValue(TextTrimmingProperty, value);
            }
        }

        /// <summary>
        /// Gets or sets the TextBlockStyle
        /// </summary>
        public Style TextBlockStyle
        {
            get
            {
                return (Style)GetValue(TextBlockStyleProperty);
            }
            set
            {
                SetValue(TextBlockStyleProperty, value);
            }
        }

  
        /// <summary>
        /// ProcessText
        /// </summary>
        /// <param name="mainText">mainText</param>
        [ExcludeFromCodeCoverage]
        private void ProcessTextChanged(string mainText)
        {
            // Before the template is applied there is nowhere to put runs; OnApplyTemplate calls
            // this method again once the part exists.
            if (null == this.highlightTextBlock)
            {
                return;
            }

            // Null, empty or whitespace-only text leaves the target with no runs at all.
            if (string.IsNullOrWhiteSpace(mainText))
            {
                this.highlightTextBlock.Inlines.Clear();
                return;
            }

            this.highlightTextBlock.Inlines.Clear();
            // The match count is reset before searching, so it reads 0 when no search term is set.
            this.SetValue(SearchMatchCountProperty, 0);
            // A null or whitespace-only search term gives one plain Run holding the whole text,
            // built without GetRunForText, so it carries no explicit brushes.
            if (string.IsNullOrWhiteSpace(SearchText))
            {
                var result = new Run(mainText);
                this.highlightTextBlock.Inlines.Add(result);
            }
            else
            {
                // currPos is where the next search starts, and nextStart is where the unconsumed
                // text begins.
                var currPos = 0;
                var length = this.SearchText.Length;
                var matchCount = 0;

                // Example with Text "abcab" and SearchText "ab": a match at 0 adds highlighted
                // "ab"; a search from 2 finds 3, so plain "c" is added; a match at 3 adds a second
                // "ab"; a search from 5 finds nothing, so an empty tail run is added; the count is
                // 2.
                while (true)
                {
                    var nextStart = currPos;
                    // Case-insensitive ordinal comparison, so a match is always exactly as long as
                    // the search term, starting where the previous run ended.
                    currPos = mainText.IndexOf(this.SearchText, currPos, StringComparison.OrdinalIgnoreCase);
                    if (-1 == currPos)
                    {
                        // When nextStart is 0 nothing has been consumed yet, so the whole text
                        // becomes one plain run; otherwise only the remainder after the last match
                        // is added, which is empty if the text ends in a match.
                        this.highlightTextBlock.Inlines.Add(nextStart > 0
                            ? GetRunForText(mainText.Substring(nextStart, mainText.Length - nextStart), false)
                            : GetRunForText(mainText, false));

                        break;
                    }
                    else if (nextStart == currPos)
                    {                     
                        matchCount++;
                        // matchCount has already been incremented, so matchCount - 1 is the
                        // zero-based position of this match.
                        if (SelectedTextIndex!=-1 && SelectedTextIndex == matchCount - 1)
                        {
                            // The selected match passes isHighlighted false, so it keeps the
                            // control Foreground and only its background changes.
                            this.highlightTextBlock.Inlines.Add(GetRunForText(mainText.Substring(nextStart, length), false, true));
                        }
                        else
                        {
                            this.highlightTextBlock.Inlines.Add(GetRunForText(mainText.Substring(nextStart, length), true, false));
                        }

                        // Moving past the match makes the next search start after it, so matches
                        // never overlap and the loop always moves forward.
                        currPos += length;
                    }
                    else
                    {
                        // The plain text before the next match is added without moving currPos, so
                        // the next iteration finds the same match at nextStart and takes the match
                        // branch.
                        this.highlightTextBlock.Inlines.Add(GetRunForText(mainText.Substring(nextStart, currPos - nextStart), false));
                    }
                }

                // The count is published only after the whole text has been scanned.
                this.SetValue(SearchMatchCountProperty, matchCount);
            }
        }

        /// <summary>
        /// GetRunForText
        /// </summary>
        /// <param name="text">text</param>
        [ExcludeFromCodeCoverage]
        private Run GetRunForText(string text, bool isHighlighted, bool isHighlightSelected = false)
        {
            // Normal runs take the control Foreground, highlighted matches take
            // SelectTextForeground.
            var result = new Run(text)
            {
                Foreground = isHighlighted ? this.SelectTextForeground : this.Foreground
            };

            // The selected match takes precedence over the ordinary highlight background.
            if (isHighlightSelected)
            {
                result.Background = this.HighlightSelectedTextBackground;
            }
            else
            {
                // Unmatched runs copy the control Background explicitly instead of leaving the
                // background empty.
                result.Background = isHighlighted ? this.SelectTextBackground : this.Background;
            }           

            return result;
        }

        [ExcludeFromCodeCoverage]
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();
            // The part is looked up by name and type; a part missing from the template or of
            // another type leaves the field null.
            this.highlightTextBlock = this.GetTemplateChild(HighlightTextBlockName) as UXSelectTextBlock;
            if (null == this.highlightTextBlock)
            {
                return;
            }
            // Builds the runs for any Text and SearchText values set before the template existed.
            ProcessTextChanged(this.Text);
        }
    }
}
