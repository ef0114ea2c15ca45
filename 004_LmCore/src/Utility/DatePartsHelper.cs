/*
 * Maps a DateParts value to the short prefix text used for that date or time part, through an
 * extension method with one switch; any value without a case gives null.
 */
namespace LmCore.Utility
{
    internal static class DatePartsHelper
    {
        internal static string GetDatePrefix(this DateParts selectedUnit)
        {
            // Stays null for any DateParts member not listed below, so callers get null rather
            // than an exception.
            string prefix = null;
            switch (selectedUnit)
            {
                // Several prefixes differ only by case (Y/y, H/h, M/m), so any lookup that ignores
                // case would mix up these parts.
                case DateParts.Year:
                    prefix = @"Y";
                    break;

                case DateParts.EraYear:
                    prefix = @"y";
                    break;

                case DateParts.Month:
                    prefix = @"M";
                    break;

                case DateParts.Day:
                    prefix = @"D";
                    break;

                case DateParts.Hour24:
                    prefix = @"H";
                    break;

                case DateParts.Hour12:
                    prefix = @"h";
                    break;

                // AmPm is the only part here whose prefix is longer than one character.
                case DateParts.AmPm:
                    prefix = @"APM";
                    break;

                case DateParts.Minute:
                    prefix = @"m";
                    break;

                case DateParts.Second:
                    prefix = @"s";
                    break;

                case DateParts.Week:
                    prefix = @"w";
                    break;

                case DateParts.DayOfYear:
                    prefix = @"J";
                    break;

                case DateParts.WeekBasedYear:
                    prefix = @"i";
                    break;
            }

            return prefix;
        }
    }
}
