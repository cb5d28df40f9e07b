/*
 * Turns a past time into a relative label by comparing it with the current local time. It falls
 * through thresholds from years down to yesterday, and otherwise shows the clock time.
 */
using System;
using Lorviren.Cloud.Localizations;

namespace Lorviren.Cloud.Utils
{
    public static class DateUtils
    {
        private const string FRIENDLY_FORMAT = "h:mm tt";
        private const int DAYS_IN_YEAR = 365;
        private const int DAYS_IN_MONTH = 30;

        public static string DateTimeToTextMessageFriendly(DateTime date)
        {
            DateTime now = DateTime.Now;

            TimeSpan timespan = now - date;

            double totalDaysDouble = timespan.TotalDays;

            if (totalDaysDouble > (DAYS_IN_YEAR * 2))
            {
                // Whole days use integer division, so 800 days gives 800 / 365 = 2 years.
                return string.Format(Localization.LABEL_YEARS_AGO_FORMAT, ((int)totalDaysDouble) / DAYS_IN_YEAR);
            }

            if (totalDaysDouble > DAYS_IN_YEAR)
            {
                return Localization.LABEL_ONE_YEAR_AGO;
            }

            if (totalDaysDouble > (DAYS_IN_MONTH * 2))
            {
                // For example, 75 days gives 75 / 30 = 2 months.
                return string.Format(Localization.LABEL_MONTHS_AGO_FORMAT, ((int)totalDaysDouble) / DAYS_IN_MONTH);
            }

            if (totalDaysDouble > DAYS_IN_MONTH)
            {
                return Localization.LABEL_ONE_MONTH_AGO;
            }

            if (totalDaysDouble >= 2)
            {
                return string.Format(Localization.LABEL_DAYS_AGO_FORMAT, ((int)totalDaysDouble));
            }

            if (totalDaysDouble >= 1)
            {
                return Localization.LABEL_YESTERDAY;
            }

            // Spans under one day, including future dates with a negative span, show the time;
            // ToLocalTime treats an Unspecified kind as UTC.
            return date.ToLocalTime().ToString(FRIENDLY_FORMAT);
        }

    }
}
