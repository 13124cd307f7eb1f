/*
 * One-way converter that displays an EncryptType by its EnctypeName; any other value, null
 * included, converts to null, and ConvertBack always throws NotSupportedException.
 */
using System;
using System.Windows.Data;
using EncryptModel;

namespace EncryptTool.Utility
{
    public class EncryptConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (value is EncryptType type)
            {
                return type.EnctypeName;
            }
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
