namespace GalraNo.Contract.Orders
{
    using System;
    using System.Drawing;
    using System.Runtime.Serialization;

    /// <summary>
    /// Turns the codes stored with lab orders and results into contract values.
    /// </summary>
    public static class Convert
    {
        /// <summary>
        /// The HL7 abnormal flag of a result: LL, HH and AA are critical; L, H, A, &lt; and &gt; are
        /// abnormal; N, an empty flag and any other code are normal.
        /// </summary>
        public static AbnormalFlag ToAbnormalFlag(string flag)
        {
            switch ((flag ?? string.Empty).Trim().ToUpperInvariant())
            {
                case "LL":
                case "HH":
                case "AA":
                    return AbnormalFlag.Critical;
                case "L":
                case "H":
                case "A":
                case "<":
                case ">":
                    return AbnormalFlag.Abnormal;
                default:
                    return AbnormalFlag.Normal;
            }
        }

        public static AbnormalFlag ToAbnormalFlag(int index)
        {
            if (index <= (int)AbnormalFlag.Normal)
            {
                return AbnormalFlag.Normal;
            }
            return index >= (int)AbnormalFlag.Critical ? AbnormalFlag.Critical : (AbnormalFlag)index;
        }

        public static int ToAbnormalFlagIndex(string flag)
        {
            return (int)ToAbnormalFlag(flag);
        }

        public static Color ToColor(AbnormalFlag flag)
        {
            switch (flag)
            {
                case AbnormalFlag.Critical:
                    return Color.Red;
                case AbnormalFlag.Abnormal:
                    return Color.Orange;
                default:
                    return Color.Black;
            }
        }

        public static Color ToColor(string flag)
        {
            return ToColor(ToAbnormalFlag(flag));
        }

        /// <summary>
        /// The HL7 result status code (F, P, C, X, I, D, R); any other code is Unknown.
        /// </summary>
        public static ResultStatus ToResultStatus(string status)
        {
            switch ((status ?? string.Empty).Trim().ToUpperInvariant())
            {
                case "F":
                    return ResultStatus.Final;
                case "P":
                    return ResultStatus.Preliminary;
                case "C":
                    return ResultStatus.Corrected;
                case "X":
                    return ResultStatus.Cancelled;
                case "I":
                    return ResultStatus.Pending;
                case "D":
                    return ResultStatus.Deleted;
                case "R":
                    return ResultStatus.NotVerified;
                default:
                    return ResultStatus.Unknown;
            }
        }

        public static Application ToApplication(string generatedBy)
        {
            Application application;
            return Enum.TryParse((generatedBy ?? string.Empty).Trim(), true, out application) && Enum.IsDefined(typeof(Application), application)
                ? application
                : Application.Unknown;
        }

        public static OrderType ToOrderType(char orderType)
        {
            int code = char.ToUpperInvariant(orderType);
            return Enum.IsDefined(typeof(OrderType), code) ? (OrderType)code : OrderType.None;
        }
    }
}
