/*
 * Converts user-entered text to nullable values under the current culture, returning null instead
 * of throwing when the text doesn't parse.
 */
using System;

namespace WinControls.Components
{
    public static class UiParser
    {
        public static int? ParseInt(String value)
        {
            int result;
            // Negative numbers are also rejected, so -5 yields null. The input must not be null,
            // because Trim is called on it.
            if (Int32.TryParse(value.Trim(), out result) && result >= 0)
                return result;
            return null;
        }

        public static decimal? ParseDecimal(String value)
        {
            decimal result;
            if (Decimal.TryParse(value.Trim(), out result))
                return result;
            return null;
        }

        public static DateTime? ParseDate(String text)
        {
            DateTime date;
            if (DateTime.TryParse(text.Trim(), out date))
                return date;
            return null;
        }

        public static TimeSpan? ParseTime(String text)
        {
            TimeSpan time;
            if (TimeSpan.TryParse(text.Trim(), out time))
                return time;
            return null;
        }
    }
}
