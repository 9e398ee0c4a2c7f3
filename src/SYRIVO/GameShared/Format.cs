using System;
using System.Globalization;

namespace SYRIVO.GameShared
{
    /// <summary>
    /// Numbers as the UI shows them. Money is given in cents and shown in whole units: "12.5",
    /// "12,345", and from a million on in short form, "1.23M". Money and MoneyShort also work as
    /// BigInt extensions (cash.Money()).
    /// </summary>
    public static class Format
    {
        private static readonly string[] Suffixes = { "", "K", "M", "B", "T", "Qa", "Qi", "Sx", "Sp", "Oc", "No", "Dc" };

        public static string Money(this BigInt cents)
        {
            double value = cents.DoubleValue() / 100;
            if (Math.Abs(value) < 1000)
            {
                return value.ToString("0.##", CultureInfo.InvariantCulture);
            }
            return Number(value);
        }

        /// <summary>
        /// Short form from a thousand on: "950", "1.5K", "15.2M".
        /// </summary>
        public static string MoneyShort(this BigInt cents)
        {
            double value = cents.DoubleValue() / 100;
            if (Math.Abs(value) < 1000)
            {
                return Math.Truncate(value).ToString("0", CultureInfo.InvariantCulture);
            }
            return Short(value);
        }

        public static string MoneyWithDollarSign(BigInt cents)
        {
            return "$" + Money(cents);
        }

        public static string Customers(long customers)
        {
            return Number(customers);
        }

        /// <summary>
        /// How long ago something happened, in its largest unit: "3 d ago", "5 h ago", "12 min
        /// ago", "30 s ago".
        /// </summary>
        public static string ElapsedTime(long seconds)
        {
            if (seconds >= 86400) return (seconds / 86400) + " d ago";
            if (seconds >= 3600) return (seconds / 3600) + " h ago";
            if (seconds >= 60) return (seconds / 60) + " min ago";
            return Math.Max(seconds, 0) + " s ago";
        }

        // "12,345" below a million, else the short form.
        private static string Number(double value)
        {
            if (Math.Abs(value) < 1000000)
            {
                return Math.Truncate(value).ToString("#,0", CultureInfo.InvariantCulture);
            }
            return Short(value);
        }

        // Three significant digits and a suffix for each power of a thousand: "1.23M", "15.2B",
        // "152T"; past the last suffix, scientific form.
        private static string Short(double value)
        {
            int group = (int)Math.Floor(Math.Log10(Math.Abs(value)) / 3);
            if (group >= Suffixes.Length)
            {
                return value.ToString("0.##E0", CultureInfo.InvariantCulture);
            }
            double scaled = value / Math.Pow(1000, group);
            string format = Math.Abs(scaled) < 10 ? "0.##" : Math.Abs(scaled) < 100 ? "0.#" : "0";
            return scaled.ToString(format, CultureInfo.InvariantCulture) + Suffixes[group];
        }
    }
}
