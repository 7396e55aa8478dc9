namespace SOLVOFEN.NetExtension.Extensions
{
    using System;

    /// <summary>
    /// Extension class for the TimeZoneInfo objects.
    /// </summary>
    public static class TimeZoneInfoExtensions
    {
        private static bool IsLocal(this TimeZoneInfo timeZoneInfo)
        {
            // The reference check is a shortcut. The Id comparison catches equal zones that are
            // separate instances.
            if (ReferenceEquals(timeZoneInfo, TimeZoneInfo.Local))
            {
                return true;
            }

            return timeZoneInfo.Id == TimeZoneInfo.Local.Id;
        }

        private static bool IsUtc(this TimeZoneInfo timeZoneInfo)
        {
            if (ReferenceEquals(timeZoneInfo, TimeZoneInfo.Utc))
            {
                return true;
            }

            return timeZoneInfo.Id == TimeZoneInfo.Utc.Id;
        }

        /// <summary>
        /// Defines date time kind accoring to timezone info.
        /// If we want to conver local datetime to utc or utc datetime to some
        /// other timezone we need to know what date time kind must be used.
        /// Because there are few different options utc, local and others
        /// (abstract kind from .net documentation).
        /// </summary>
        /// <param name="timeZoneInfo">
        /// Timezone specified to select required datetime kind.
        /// If it's a utc timezone then utc datetime kind will be returned.
        /// If it's a local timezone then local datetime kind will be returned.
        /// Otherwise abstract kind will be returned.
        /// </param>
        /// <returns>An instance of the <see cref="DateTimeKind"/> object.</returns>
        public static DateTimeKind GetDateTimeKind(this TimeZoneInfo timeZoneInfo)
        {
            if (timeZoneInfo.IsLocal())
            {
                return DateTimeKind.Local;
            }

            return timeZoneInfo.IsUtc() ? DateTimeKind.Utc : DateTimeKind.Unspecified;
        }

        /// <summary>
        /// Converts a date and time to a different timezone.
        /// What to pay attention on is that if we want to convert local to UTC or
        /// utc datetime to some other timezone date time kind must be accepted into account.
        /// To year it information date time kind must be modified appropriately to kind of timezone
        /// provided in target timezone parameter (see the <see cref="GetDateTimeKind"/> method).
        /// </summary>
        /// <param name="timeZoneInfo">Current timezone of dateTime.</param>
        /// <param name="dateTime">The date and time to convert.</param>
        /// <param name="targetTimeZone">The timezone to convert dateTime to.</param>
        /// <returns>The date and time in the targetTimeZone.</returns>
        public static DateTime ToAnotherDateTime(this TimeZoneInfo timeZoneInfo,
            DateTime dateTime, TimeZoneInfo targetTimeZone)
        {
            // Only the same instance skips conversion. Equal zones held as different instances
            // still go through ConvertTime.
            if (ReferenceEquals(timeZoneInfo, targetTimeZone))
            {
                return dateTime;
            }

            // MinValue and MaxValue are never shifted, because an offset would overflow the
            // DateTime range. Only their Kind is changed to match the target zone.
            if (dateTime == DateTime.MinValue || dateTime == DateTime.MaxValue)
            {
                var kind = DateTimeKind.Unspecified;
                if (targetTimeZone.IsLocal())
                {
                    kind = DateTimeKind.Local;
                }
                else if (targetTimeZone.IsUtc())
                {
                    kind = DateTimeKind.Utc;
                }

                if (dateTime.Kind == kind)
                {
                    return dateTime;
                }

                return DateTime.SpecifyKind(dateTime, kind);
            }

            // ConvertTime throws when dateTime.Kind disagrees with the source zone, for example a
            // Utc kind with a non-UTC source zone.
            return TimeZoneInfo.ConvertTime(dateTime, timeZoneInfo, targetTimeZone);
        }

        public static DateTime ToLocalDateTime(this TimeZoneInfo timeZoneInfo, DateTime dateTime)
        {
            return !timeZoneInfo.IsLocal()
                ? timeZoneInfo.ToAnotherDateTime(dateTime, TimeZoneInfo.Local)
                : dateTime;
        }
    }
}
