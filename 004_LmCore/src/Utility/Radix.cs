/*
 * Converts between integers and digit strings in bases up to 36. Output uses 0–9 then upper-case
 * letters, and input accepts letters in either case.
 */
using System;
using System.Windows;

namespace LmCore.Utility
{
    internal static class Radix
    {
        /// <summary>
        /// Prepends each remainder, so the string grows from the lowest digit up. The loop stops at
        /// zero or after digit characters, dropping higher digits without padding. Examples: (2,
        /// 255, 16) gives "FF", (1, 255, 16) gives "F", (4, 5, 10) gives "5", and a value of 0
        /// gives "0".
        /// </summary>
        internal static string ToBaseN(int digit, int value, int radix)
        {
            string s = null;

            int count = 0;

            do
            {
                int remainder = value % radix;
                value /= radix;

                char c = (char)((remainder < 10) ? (0x30 + remainder) : (0x41 + remainder - 10));

                s = c + s;
                ++count;

            } while (value > 0 && count < digit);


            return s;
        }

        internal static int ToInt32(string s, int radix)
        {
            int length = s.Length - 1;
            int sum = 0;

            for (int i = 0; i <= length; ++i)
            {
                // The i-th character from the end is weighted by radix^i, so "ff" in base 16 is 15
                // + 15·16 = 255.
                sum += DigitValue(s[length - i], radix) * (int)Math.Pow(radix, i);
            }

            return sum;
        }

        internal static int DigitValue(char c, int radix)
        {
            int number;

            if ('0' <= c && c <= '9')
            {
                number = (int)c - 0x30;
            }
            else if ('A' <= c && c <= 'Z')
            {
                number = (int)c - (int)'A' + 10;
            }
            else if ('a' <= c && c <= 'z')
            {
                number = (int)c - (int)'a' + 10;
            }
            else
            {
                throw new ArgumentOutOfRangeException();
            }

            // '9' in base 8 throws FormatException, while punctuation has already thrown
            // ArgumentOutOfRangeException.
            if (number >= radix) { throw new FormatException(); }

            return number;
        }
    }
}
