/*
 * Turns numbers and time spans into display text using the current culture's number format.
 */
using System;
using System.Globalization;

namespace WinControls.Components
{
    public static class UiFormatter
    {
        public static String FormatInt(int value)
        {
            return FormatDecimal(value, 0);
        }

        public static String FormatDecimal(decimal value)
        {
            // N20 adds group separators and twenty decimals, then trailing zeros and the separator
            // are trimmed: in en-US, 1234.5 gives 1,234.5 and 1000 gives 1,000.
            return value.ToString("N20").TrimEnd('0').TrimEnd(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator.ToCharArray());
        }

        public static String FormatDecimal(decimal value, int decimals)
        {
            // Only a value that already fits the requested decimals is padded to that width, so
            // (2.5, 2) gives 2.50. Calls with 0 decimals, and values such as (2.567, 2), use the
            // trimmed form without rounding, which gives 2.567.
            if (value == Math.Round(value, decimals) && decimals > 0)
                return value.ToString("N" + decimals.ToString());
            return value.ToString("N20").TrimEnd('0').TrimEnd(NumberFormatInfo.CurrentInfo.NumberDecimalSeparator.ToCharArray());
        }

        public static String FormatTime(TimeSpan value)
        {
            // Days are not shown: a span of one day and two hours formats as 02:00:00.
            return String.Format(@"{0:hh\:mm\:ss}", value);
        }
    }
}
