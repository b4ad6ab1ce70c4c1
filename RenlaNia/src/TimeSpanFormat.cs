/*
 * Formats the grid's Uptime column: for the format "TS" a TimeSpan shows as hh:mm:ss, with the days
 * in front when there are any; anything else shows as it is.
 */
using System;

namespace RenlaNia
{
    public class TimeSpanFormat : IFormatProvider, ICustomFormatter
    {
        public object GetFormat(Type formatType)
        {
            return formatType == typeof(ICustomFormatter) ? this : null;
        }

        public string Format(string format, object arg, IFormatProvider formatProvider)
        {
            if (format != "TS" || !(arg is TimeSpan))
                return Convert.ToString(arg);

            TimeSpan span = (TimeSpan)arg;
            string time = span.ToString(@"hh\:mm\:ss");
            return span.Days > 0 ? span.Days + "." + time : time;
        }
    }
}
