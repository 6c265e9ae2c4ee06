using System;
using ImageGear.Core;
using ImageGear.Formats;
using MUD = A.MUD;

namespace ImageGear.Formats.XMP
{
    /// <summary>
    /// Class representing the date/time value in XMP data structures. 
    /// See http://www.w3.org/TR/NOTE-datetime for more information about this data type.
    /// Complete representation of this data type is along the lines of:
    /// 2002-12-17T14:50:40.1
    /// </summary>
    public class ImGearXMPDate : ImGearXMPValue
    {
        /// <summary>
        /// Each component is nullable. A null component ends the written form at that point, so a
        /// date may be partial, such as a year and month only.
        /// </summary>
        private ImGearXMPInteger year;
        private ImGearXMPInteger month;
        private ImGearXMPInteger day;
        private ImGearXMPInteger hour;
        private ImGearXMPInteger minute;
        private ImGearXMPInteger second;
        private ImGearXMPInteger fraction;
        private ImGearXMPInteger zoneOffsetHour;
        private ImGearXMPInteger zoneOffsetMinute;
        
        /// <summary>
        /// Constructs the date/time class with default values.
        /// </summary>
        public ImGearXMPDate()
        {
            year = null;
            month = null;
            day = null;
            hour = null;
            minute = null;
            second = null;
            fraction = null;
            zoneOffsetHour = null;
            zoneOffsetMinute = null;
        }

        /// <summary>
        /// Constructs an XMP date/time value based on the given CLR date and time.
        /// </summary>
        /// <param name="dateTime">.NET date and time.</param>
        public ImGearXMPDate(DateTime dateTime)
            : base()
        {
            Year = new ImGearXMPInteger(dateTime.Year);
            Month = new ImGearXMPInteger(dateTime.Month);
            Day = new ImGearXMPInteger(dateTime.Day);
            Hour = new ImGearXMPInteger(dateTime.Hour);
            Minute = new ImGearXMPInteger(dateTime.Minute);
            Second = new ImGearXMPInteger(dateTime.Second);
            Fraction = new ImGearXMPInteger(dateTime.Millisecond);
            // Only local times carry a zone offset, taken from the machine's current time zone at
            // that instant. UTC and unspecified times get no offset.
            switch (dateTime.Kind)
            {
                case DateTimeKind.Local:
                {
                    TimeZone localTimeZone = TimeZone.CurrentTimeZone;
                    // Hours and Minutes of a negative offset are both negative. For example,
                    // -03:30 gives -3 and -30.
                    TimeSpan timeZone = localTimeZone.GetUtcOffset(dateTime);
                    ZoneOffsetHour = new ImGearXMPInteger(timeZone.Hours);
                    ZoneOffsetMinute = new ImGearXMPInteger(timeZone.Minutes);
                }
                break;
                default:
                {
                    ZoneOffsetHour = null;
                    ZoneOffsetMinute = null;
                }
                break;
            }
        }

        /// <summary>
        /// Parses XMP string representation of date/time value and initializes corresponding members.
        /// </summary>
        /// <param name="str">XMP string representation of date/time value.</param>
        internal override void ParseElement(string str)
        {
            // Parse returns null for null input, so a null string here throws before any field is
            // touched.
            ImGearXMPDate d = Parse(str);
            // Assignment goes through the property setters, so each parsed component is
            // range-checked again.
            Year = d.Year;
            Month = d.Month;
            Day = d.Day;
            Hour = d.Hour;
            Minute = d.Minute;
            Second = d.Second;
            Fraction = d.Fraction;
            ZoneOffsetHour = d.ZoneOffsetHour;
            ZoneOffsetMinute = d.ZoneOffsetMinute;
        }

        /// <summary>
        /// Returns XMP string representation of the date/time value.
        /// </summary>
        /// <returns>XMP string representation of the date/time value.</returns>
        public override string ToString()
        {
            string value = null;

            // Components are written in nested order. A component is emitted only when every
            // earlier one is present, so a set Day is ignored without a Month.
            if (null != Year)
            {
                value = string.Format(MUD.B(4882), Year.Value);
                if (null != Month)
                {
                    value += MUD.B(4899) + string.Format(MUD.B(4902), Month.Value);
                    if (null != Day)
                    {
                        value += MUD.B(4899) + string.Format(MUD.B(4902), Day.Value);
                        if (null != Hour)
                        {
                            value += MUD.B(387) + string.Format(MUD.B(4902), Hour.Value);
                            if (null != Minute)
                            {
                                value += MUD.B(4915) + string.Format(MUD.B(4902), Minute.Value);
                                if (null != Second)
                                {
                                    value += MUD.B(4915) + string.Format(MUD.B(4902), Second.Value);
                                    // The fraction is optional even when a zone offset follows.
                                    if (null != Fraction)
                                    {
                                        value += MUD.B(4918) + string.Format(MUD.B(2753), Fraction.Value);
                                    }
                                    // The offset sign is chosen from the hour value. The hour and
                                    // minute are then formatted without their own signs.
                                    if (null != ZoneOffsetHour)
                                    {
                                        string zone = (ZoneOffsetHour.Value < 0) ? MUD.B(4899) : MUD.B(4921);
                                        value += zone + string.Format(MUD.B(4902), Math.Abs(ZoneOffsetHour.Value));
                                        if (null != ZoneOffsetMinute)
                                        {
                                            value += MUD.B(4915) + string.Format(MUD.B(4902), Math.Abs(ZoneOffsetMinute.Value));
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return value;
        }

        /// <summary>
        /// Reads date/time value from the XMP string representation.
        /// </summary>
        /// <param name="str">XMP string representation of the date/time value.</param>
        /// <returns>Date/time value parsed from XMP string representation.</returns>
        internal static ImGearXMPDate Parse(string str)
        {
            // Parses by fixed position. Separators are skipped by count rather than checked, so,
            // for example, "2002-12-17T11:50:40.1-07:00" is split at offsets 4, 7, 10, 13 and 16.
            ImGearXMPDate d = new ImGearXMPDate();

            string s = str;

            //2002-12-17T11:50:40.1-07:00
            if (null == str)
            {
                return null;
            }

            if (s.Length > 0)
            {
                // Input shorter than the field width makes Substring throw
                // ArgumentOutOfRangeException. Only non-numeric digits give a null component.
                d.Year = ImGearXMPInteger.Parse(s.Substring(0, 4));
                // Math.Min keeps the skip within the string, so a value ending after the year
                // leaves an empty remainder and the later fields stay null.
                s = s.Substring(Math.Min(5, s.Length));
            }

            if (s.Length > 0)
            {
                d.Month = ImGearXMPInteger.Parse(s.Substring(0, 2));
                s = s.Substring(Math.Min(3, s.Length));
            }

            if (s.Length > 0)
            {
                d.Day = ImGearXMPInteger.Parse(s.Substring(0, 2));
                s = s.Substring(Math.Min(3, s.Length));
            }

            if (s.Length > 0)
            {
                d.Hour = ImGearXMPInteger.Parse(s.Substring(0, 2));
                s = s.Substring(Math.Min(3, s.Length));
            }

            if (s.Length > 0)
            {
                d.Minute = ImGearXMPInteger.Parse(s.Substring(0, 2));
                s = s.Substring(Math.Min(3, s.Length));
            }

            if (s.Length > 0)
            {
                d.Second = ImGearXMPInteger.Parse(s.Substring(0, 2));
                // Only two characters are consumed after the seconds, because what follows may be
                // a fraction dot, a zone sign or nothing at all.
                s = s.Substring(Math.Min(2, s.Length));
            }

            if ((s.Length > 0) && s[0] == '.')
            {
                int j = 1;
                // Collects the digits after the dot. "40.125Z" gives a fraction of 125 and leaves
                // "Z" unparsed.
                while (j < s.Length && char.IsDigit(s[j]))
                {
                    j++;
                }

                // A dot with no digits passes an empty string, which int.Parse rejects, so the
                // fraction becomes null.
                d.Fraction = ImGearXMPInteger.Parse(s.Substring(1, j - 1));

                s = s.Substring(j);
            }

            string sign = null;

            if (s.Length > 0)
            {
                // Only an explicit sign starts a zone offset. A trailing 'Z' or other text is left
                // unread, and no offset is set.
                if ((s[0] == '-') || (s[0] == '+'))
                {
                    if (s[0] == '-')
                    {
                        sign = MUD.B(4899);
                    }
                    else
                    {
                        sign = MUD.B(4921);
                    }
                    s = s.Substring(1);
                }
            }

            if (null != sign)
            {
                if (s.Length > 0)
                {
                    // The sign is added to both parts. "-07:30" yields an hour of -7 and a minute
                    // of -30.
                    d.ZoneOffsetHour = ImGearXMPInteger.Parse(sign + s.Substring(0, 2));
                    s = s.Substring(Math.Min(3, s.Length));
                }

                if (s.Length > 0)
                {
                    d.ZoneOffsetMinute = ImGearXMPInteger.Parse(sign + s.Substring(0, 2));
                    s = s.Substring(Math.Min(2, s.Length));
                }
            }

            return d;
        }

        /// <summary>
        /// Represents the year value used by this date and time.
        /// </summary>
        public ImGearXMPInteger Year
        {
            get
            {
                return year;
            }
            set
            {
                if (null != value)
                {
                    // Every setter accepts null to clear a component. Out-of-range values raise
                    // IMG_ERR_BADARGUMENT instead of being clamped.
                    if (value.Value < 0 || value.Value > 9999)
                    {
                        ImGearException.ThrowError(ImGearErrorCodes.IMG_ERR_BADARGUMENT);
                    }
                }
                year = value;
            }
        }

        /// <summary>
        /// Represents the month value used by this date and time.
        /// </summary>
        public ImGearXMPInteger Month
        {
            get
            {
                return month;
            }
            set
            {
                if (null != value)
                {
                    if (value.Value < 1 || value.Value > 12)
                    {
                        ImGearException.ThrowError(ImGearErrorCodes.IMG_ERR_BADARGUMENT);
                    }
                }
                month = value;
            }
        }

        /// <summary>
        /// Represents the day value used by this date and time.
        /// </summary>
        public ImGearXMPInteger Day
        {
            get
            {
                return day;
            }
            set
            {
                if (null != value)
                {
                    if (value.Value < 0 || value.Value > 31)
                    {
                        ImGearException.ThrowError(ImGearErrorCodes.IMG_ERR_BADARGUMENT);
                    }
                }
                day = value;
            }
        }

        /// <summary>
        /// Represents the hour value used by this date and time.
        /// </summary>
        public ImGearXMPInteger Hour
        {
            get
            {
                return hour;
            }
            set
            {
                if (null != value)
                {
                    if (value.Value < 0 || value.Value > 23)
                    {
                        ImGearException.ThrowError(ImGearErrorCodes.IMG_ERR_BADARGUMENT);
                    }
                }
                hour = value;
            }
        }

        /// <summary>
        /// Represents the minute value used by this date and time.
        /// </summary>
        public ImGearXMPInteger Minute
        {
            get
            {
                return minute;
            }
            set
            {
                if (null != value)
                {
                    if (value.Value < 0 || value.Value > 59)
                    {
                        ImGearException.ThrowError(ImGearErrorCodes.IMG_ERR_BADARGUMENT);
                    }
                }
                minute = value;
            }
        }

        /// <summary>
        /// Represents the second value used by this date and time.
        /// </summary>
        public ImGearXMPInteger Second
        {
            get
            {
                return second;
            }
            set
            {
                if (null != value)
                {
                    if (value.Value < 0 || value.Value > 59)
                    {
                        ImGearException.ThrowError(ImGearErrorCodes.IMG_ERR_BADARGUMENT);
                    }
                }
                second = value;
            }
        }

        /// <summary>
        /// Represents the fraction value used by this date and time.
        /// </summary>
        public ImGearXMPInteger Fraction
        {
            get
            {
                return fraction;
            }
            set
            {
                if (null != value)
                {
                    if (value.Value < 0)
                    {
                        ImGearException.ThrowError(ImGearErrorCodes.IMG_ERR_BADARGUMENT);
                    }
                }
                fraction = value;
            }
        }

        /// <summary>
        /// Represents the hour value of the time zone offset used by this date and time.
        /// </summary>
        public ImGearXMPInteger ZoneOffsetHour
        {
            get
            {
                return zoneOffsetHour;
            }
            set
            {
                if (null != value)
                {
                    // Allows a signed offset from -23 to 23 hours.
                    if (value.Value < -23 || value.Value > 23)
                    {
                        ImGearException.ThrowError(ImGearErrorCodes.IMG_ERR_BADARGUMENT);
                    }
                }
                zoneOffsetHour = value;
            }
        }

        /// <summary>
        /// Represents the minute value of the time zone offset used by this date and time.
        /// </summary>
        public ImGearXMPInteger ZoneOffsetMinute
        {
            get
            {
                return zoneOffsetMinute;
            }
            set
            {
                if (null != value)
                {
                    // Allows a signed offset from -59 to 59 minutes.
                    if (value.Value < -59 || value.Value > 59)
                    {
                        ImGearException.ThrowError(ImGearErrorCodes.IMG_ERR_BADARGUMENT);
                    }
                }
                zoneOffsetMinute = value;
            }
        }

        /// <summary>
        /// Returns the .NET date and time value represented by this XMP object.
        /// </summary>
        /// <returns>.NET date and time value represented by this XMP object.</returns>
        public DateTime GetDateTime()
        {
            // Missing components default to zero, and the fraction and zone offset are not used.
            // Values rejected by the DateTime constructor make it throw
            // ArgumentOutOfRangeException.
            int yearValue = (null != year) ? year.Value : 0;
            int monthValue = (null != month) ? month.Value : 0;
            int dayValue = (null != day) ? day.Value : 0;
            int hourValue = (null != hour) ? hour.Value : 0;
            int minuteValue = (null != minute) ? minute.Value : 0;
            int secondValue = (null != second) ? second.Value : 0;
            return new DateTime(yearValue, monthValue, dayValue, hourValue, minuteValue, secondValue);
        }
    }
}
