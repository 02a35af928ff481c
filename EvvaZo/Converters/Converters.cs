/*
 * Value converters for XAML bindings. One flips a bool, and two test whether a bound value is a
 * list holding at least one item; both of those rest on IsListEmptyConverter.IsEmpty.
 */
using System;
using System.Collections;
using System.Globalization;
using Xamarin.Forms;

namespace EvvaZo.Converters
{
    public class InvertBoolConverter : IValueConverter
    {
        /// <summary>
        /// A null or non-bool value counts as false, so it converts to true. ConvertBack applies
        /// the same flip.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => !(value is bool b && b);
    }

    /// <summary>
    /// True for a null or empty list.
    /// </summary>
    public class IsListEmptyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => IsEmpty(value);

        /// <summary>
        /// Any value that is not IEnumerable counts as empty. Only the first element is asked for,
        /// and a string is IEnumerable, so "" is empty and "a" is not.
        /// </summary>
        internal static bool IsEmpty(object value) => !(value is IEnumerable list) || !list.GetEnumerator().MoveNext();

        /// <summary>
        /// One-way only: a two-way binding that writes back through this converter throws.
        /// </summary>
        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }

    public class IsNotEmptyConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => !IsListEmptyConverter.IsEmpty(value);

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
    }
}
