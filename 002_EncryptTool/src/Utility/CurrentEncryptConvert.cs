/*
 * One-way WPF binding converter that turns an EncryptType into a Visibility: Visible only when its
 * Encrypt value is ContentEncrypt or FileEncrypt, and Collapsed for null or any other value.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using EncryptModel;

namespace EncryptTool.Utility
{
    public class CurrentEncryptConvert : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            EncryptType encryptType = (EncryptType)value;
            if (encryptType == null) { return Visibility.Collapsed; }
            if (encryptType.Encrypt == EncryptEnum.ContentEncrypt || encryptType.Encrypt == EncryptEnum.FileEncrypt)
            {
                return Visibility.Visible;
            }
            return Visibility.Collapsed;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Bindings using this converter must be one-way, since any write-back throws.
            throw new NotSupportedException();
        }
    }
}
