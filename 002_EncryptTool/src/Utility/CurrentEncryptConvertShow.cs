/*
 * One-way converter that picks the display text for an EncryptType: a fixed signing label for an
 * RSA type flagged IsSign, and otherwise the type's ContentText.
 */
using System;
using System.Windows.Data;
using EncryptModel;
namespace EncryptTool.Utility
{
    [ValueConversion(typeof(DateTime),typeof(string))]
    public class CurrentEncryptConvertShow : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            EncryptType encryptType = (EncryptType)value;
            // A null input is passed through unchanged, so the binding receives null.
            if (encryptType == null)
            {
                return encryptType;
            }
            if (encryptType.IsSign&&encryptType.Encrypt == EncryptEnum.RSA)
            {
                return "签名";
            }
            return encryptType.ContentText;
        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
