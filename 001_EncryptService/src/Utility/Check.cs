/*
 * Static guard methods nested under Check.Argument; each throws an exception that names the
 * parameter, and otherwise returns quietly.
 */
using System;

namespace Encrypt.Service.Utility
{
    /// <summary>
    /// 参数检查
    /// </summary>
    public static class Check
    {
        public static class Argument
        {
            public static void IsNotEmpty(string argument, string argumentName)
            {
                // A whitespace-only string such as " " passes; only null and "" throw.
                if (string.IsNullOrEmpty(argument))
                {
                    throw new ArgumentException($"\"{argumentName}\" cannot be null or empty.", argumentName);
                }
            }

            public static void IsNotEmpty(byte[] argument, string argumentName)
            {
                if (argument == null || argument.Length == 0)
                {
                    throw new ArgumentException($"\"{argumentName}\" cannot be null or empty.", argumentName);
                }
            }

            public static void IsNotOutOfRange(int argument, int min, int max, string argumentName)
            {
                // Both bounds are inclusive: with min 1 and max 5, the value 5 passes and 6
                // throws.
                if (argument < min || argument > max)
                {
                    throw new ArgumentOutOfRangeException(argumentName, $"\"{argumentName}\" must be between {min} and {max}.");
                }
            }
        }
    }
}
