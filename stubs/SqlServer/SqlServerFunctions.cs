// Stand-in for SQL Server: its built-in functions that SQLite lacks, as SQLite functions. Dates
// are SQLite text; a type or date part comes as text (see SqlServerDialect.Rewrite).
using System;
using System.Globalization;
using Mono.Data.Sqlite;

namespace GalraNo.Stubs.SqlServer
{
    internal static class SqlServerFunctions
    {
        public static void Register()
        {
            foreach (Type type in typeof(SqlServerFunctions).GetNestedTypes(System.Reflection.BindingFlags.NonPublic))
                SqliteFunction.RegisterFunction(type);
        }

        private static DateTime ToDate(object value)
        {
            return value is DateTime ? (DateTime)value : DateTime.Parse(Convert.ToString(value, CultureInfo.InvariantCulture), CultureInfo.InvariantCulture);
        }

        private static string Format(DateTime date)
        {
            return date.ToString("yyyy-MM-dd HH:mm:ss.fff", CultureInfo.InvariantCulture);
        }

        private static TimeSpan Unit(object part)
        {
            switch (Convert.ToString(part).ToLowerInvariant())
            {
                case "second": case "ss": case "s": return TimeSpan.FromSeconds(1);
                case "minute": case "mi": case "n": return TimeSpan.FromMinutes(1);
                case "hour": case "hh": return TimeSpan.FromHours(1);
                default: return TimeSpan.FromDays(1);
            }
        }

        [SqliteFunction(Name = "GETDATE", Arguments = 0, FuncType = FunctionType.Scalar)]
        private class GetDate : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                return Format(DateTime.Now);
            }
        }

        [SqliteFunction(Name = "GETUTCDATE", Arguments = 0, FuncType = FunctionType.Scalar)]
        private class GetUtcDate : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                return Format(DateTime.UtcNow);
            }
        }

        [SqliteFunction(Name = "NEWID", Arguments = 0, FuncType = FunctionType.Scalar)]
        private class NewId : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                return Guid.NewGuid().ToString();
            }
        }

        /// <summary>
        /// CHARINDEX(find, text): the 1-based place of find in text, ignoring case; 0 if absent.
        /// </summary>
        [SqliteFunction(Name = "CHARINDEX", Arguments = 2, FuncType = FunctionType.Scalar)]
        private class CharIndex : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                if (args[0] is DBNull || args[1] is DBNull)
                    return DBNull.Value;
                return Convert.ToString(args[1]).IndexOf(Convert.ToString(args[0]), StringComparison.OrdinalIgnoreCase) + 1;
            }
        }

        [SqliteFunction(Name = "DATEDIFF", Arguments = 3, FuncType = FunctionType.Scalar)]
        private class DateDiff : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                if (args[1] is DBNull || args[2] is DBNull)
                    return DBNull.Value;
                TimeSpan unit = Unit(args[0]);
                return (long)Math.Floor(ToDate(args[2]).Ticks / (double)unit.Ticks) - (long)Math.Floor(ToDate(args[1]).Ticks / (double)unit.Ticks);
            }
        }

        [SqliteFunction(Name = "DATEADD", Arguments = 3, FuncType = FunctionType.Scalar)]
        private class DateAdd : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                if (args[2] is DBNull)
                    return DBNull.Value;
                string part = Convert.ToString(args[0]).ToLowerInvariant();
                int count = Convert.ToInt32(args[1]);
                DateTime date = ToDate(args[2]);
                if (part == "year" || part == "yy" || part == "yyyy")
                    return Format(date.AddYears(count));
                if (part == "month" || part == "mm" || part == "m")
                    return Format(date.AddMonths(count));
                return Format(date + TimeSpan.FromTicks(Unit(part).Ticks * count));
            }
        }

        [SqliteFunction(Name = "DATEPART", Arguments = 2, FuncType = FunctionType.Scalar)]
        private class DatePart : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                if (args[1] is DBNull)
                    return DBNull.Value;
                DateTime date = ToDate(args[1]);
                switch (Convert.ToString(args[0]).ToLowerInvariant())
                {
                    case "year": case "yy": case "yyyy": return date.Year;
                    case "month": case "mm": case "m": return date.Month;
                    case "hour": case "hh": return date.Hour;
                    case "minute": case "mi": case "n": return date.Minute;
                    default: return date.Day;
                }
            }
        }

        [SqliteFunction(Name = "YEAR", Arguments = 1, FuncType = FunctionType.Scalar)]
        private class Year : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                return args[0] is DBNull ? DBNull.Value : (object)ToDate(args[0]).Year;
            }
        }

        [SqliteFunction(Name = "MONTH", Arguments = 1, FuncType = FunctionType.Scalar)]
        private class Month : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                return args[0] is DBNull ? DBNull.Value : (object)ToDate(args[0]).Month;
            }
        }

        [SqliteFunction(Name = "DAY", Arguments = 1, FuncType = FunctionType.Scalar)]
        private class Day : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                return args[0] is DBNull ? DBNull.Value : (object)ToDate(args[0]).Day;
            }
        }

        /// <summary>
        /// CONVERT(type, value[, style]): to text, dates in the style's form (101 MM/dd/yyyy, 103
        /// dd/MM/yyyy, 108 HH:mm:ss, 110 MM-dd-yyyy, 112 yyyyMMdd, else yyyy-MM-dd HH:mm:ss), cut
        /// to the type's length; to a number; or to a date.
        /// </summary>
        [SqliteFunction(Name = "CONVERT", Arguments = -1, FuncType = FunctionType.Scalar)]
        private class ConvertTo : SqliteFunction
        {
            public override object Invoke(object[] args)
            {
                string type = Convert.ToString(args[0]).ToLowerInvariant();
                object value = args[1];
                if (value is DBNull)
                    return value;
                if (type.StartsWith("int") || type.StartsWith("bigint") || type.StartsWith("smallint") || type.StartsWith("bit"))
                    return Convert.ToInt64(Convert.ToDouble(value, CultureInfo.InvariantCulture));
                if (type.StartsWith("decimal") || type.StartsWith("numeric") || type.StartsWith("float") || type.StartsWith("money"))
                    return Convert.ToDouble(value, CultureInfo.InvariantCulture);
                if (type.StartsWith("date") || type.StartsWith("smalldatetime"))
                {
                    string text = Convert.ToString(value, CultureInfo.InvariantCulture);
                    DateTime date = text.Length == 8 ? DateTime.ParseExact(text, "yyyyMMdd", CultureInfo.InvariantCulture) : ToDate(value);
                    return Format(type == "date" ? date.Date : date);
                }
                string result = Convert.ToString(value, CultureInfo.InvariantCulture);
                DateTime parsed;
                if (args.Length > 2 && DateTime.TryParse(result, CultureInfo.InvariantCulture, DateTimeStyles.None, out parsed))
                {
                    switch (Convert.ToInt32(args[2]))
                    {
                        case 101: result = parsed.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture); break;
                        case 103: result = parsed.ToString("dd/MM/yyyy", CultureInfo.InvariantCulture); break;
                        case 108: result = parsed.ToString("HH:mm:ss", CultureInfo.InvariantCulture); break;
                        case 110: result = parsed.ToString("MM-dd-yyyy", CultureInfo.InvariantCulture); break;
                        case 112: result = parsed.ToString("yyyyMMdd", CultureInfo.InvariantCulture); break;
                        default: result = parsed.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture); break;
                    }
                }
                int open = type.IndexOf('(');
                int length;
                if (open > 0 && int.TryParse(type.Substring(open + 1).TrimEnd(')').Trim(), out length) && result.Length > length)
                    result = result.Substring(0, length);
                return result;
            }
        }
    }
}
