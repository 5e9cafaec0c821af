/*
 * A binding converter that shrinks a numeric size by the amount given as its converter parameter,
 * for one-way use only.
 */
namespace Arabic.Controls
{
    using System;
    using System.Globalization;
    using System.Linq;
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Media.Animation;

    /// <summary>
    /// Handles the width / height calculations
    /// </summary>
    public class SubtractFormatter : IValueConverter
    {
        /// <summary>
        /// Convert from a value to its converted or formatted value
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <param name="targetType">The return type</param>
        /// <param name="parameter">The parameter to convert by</param>
        /// <param name="culture">The culture information</param>
        /// <returns>The resulting value from the conversion</returns>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // The bound value must be a boxed double; an int, null or any other type throws here.
            double size = (double)value;
            if (parameter != null)
            {
                double amount = 0;
                // The parameter is parsed from its string form: a value of 480 with the parameter
                // "12" gives 468. A missing or non-numeric parameter returns the value unchanged.
                // It is read in the culture that the binding passes, not the thread's.
                if (double.TryParse(parameter.ToString(), NumberStyles.Float | NumberStyles.AllowThousands, culture, out amount))
                {
                    return size - amount;
                }
            }

            return size;
        }

        /// <summary>
        /// Converting back is not supported
        /// </summary>
        /// <param name="value">The value to convert</param>
        /// <param name="targetType">The return type</param>
        /// <param name="parameter">The parameter to convert by</param>
        /// <param name="culture">The culture information</param>
        /// <returns>Never returns</returns>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // This always throws NotSupportedException, so only one-way bindings can use this
            // converter.
            throw new NotSupportedException();
        }
    }
}
