/*
 * Splits a help string into a list of styled TextBlocks for an items control. Bracketed titles get
 * the HelpTextHeadline style, and the text after them gets the HelpText style. Both styles are
 * read from application resources on every conversion, and non-string values leave the target
 * unchanged.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;

namespace TelneVia.Ufc2DemoSoftware.Converters;

public class HelpSourceToItemsSourceConverter : IValueConverter
{
    public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
    {
        if (value is string text)
        {
            var headerItemStyle = (Style)Application.Current.Resources["HelpTextHeadline"];
            var textItemStyle = (Style)Application.Current.Resources["HelpText"];

            var list = new List<TextBlock>();
            // Each '[' starts a segment, and a ']' ends that segment's title. So "[Intro] Hello
            // [Use] Click" gives headline Intro, text Hello, headline Use, text Click. Text before
            // the first '[', or a segment that does not split into exactly two parts, is added
            // whole and trimmed as plain text.
            var segments = text.Split(['['], StringSplitOptions.RemoveEmptyEntries);

            foreach (var segment in segments)
            {
                var textSegments = segment.Split([']'], StringSplitOptions.RemoveEmptyEntries);
                if (textSegments.Length == 2)
                {
                    list.Add(new TextBlock() { Text = textSegments[0].Trim(), Style = headerItemStyle });
                    list.Add(new TextBlock() { Text = textSegments[1].Trim(), Style = textItemStyle });
                }
                else
                {
                    list.Add(new TextBlock() { Text = segment.Trim(), Style = textItemStyle });
                }
            }

            return list;
        }

        return Binding.DoNothing;
    }

    public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
    {
        throw new NotImplementedException();
    }
}
