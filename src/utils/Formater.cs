/*
 * Turns numbers, durations and type names into short display text; FormatNumber divides by 1000
 * for each suffix step, and the long and int forms go through the double one.
 */
using System.Globalization;
using System.Text.RegularExpressions;

namespace meldenex.utils {
    public static class Formater {
        private static readonly string[] suffixes = { "", "K", "M", "B", "T", "Qa", "Qi", "Sx", "Sp", "Oc", "No", "Dc" };

        // 1234 -> "1.2K", 3400000 -> "3.4M"; below 1000 one decimal only when showDecimals
        public static string FormatNumber(this double value, bool showDecimals) {
            int i = 0;
            // The value is rounded before the comparison, so 999.96 with decimals counts as 1000
            // and becomes "1K", not "1000"; the index stops at the last suffix.
            while (System.Math.Abs(System.Math.Round(value, i > 0 || showDecimals ? 1 : 0, System.MidpointRounding.AwayFromZero)) >= 1000 && i < suffixes.Length - 1) {
                value /= 1000;
                i++;
            }
            // "0.#" gives at most one decimal and drops a trailing zero, so 1.0 prints as "1";
            // past the last suffix the value is no longer divided and may print with more digits.
            return value.ToString(i > 0 || showDecimals ? "0.#" : "0", CultureInfo.InvariantCulture) + suffixes[i];
        }

        public static string FormatNumber(this long value, bool showDecimals) {
            return ((double)value).FormatNumber(showDecimals);
        }

        public static string FormatNumber(this int value, bool showDecimals) {
            return ((double)value).FormatNumber(showDecimals);
        }

        // The largest whole unit only: "45s", "8m", "2h", "3d"
        public static string FormatTimeSingle(double seconds) {
            if (seconds >= 86400)
                return (int)(seconds / 86400) + "d";
            if (seconds >= 3600)
                return (int)(seconds / 3600) + "h";
            if (seconds >= 60)
                return (int)(seconds / 60) + "m";
            // The cast truncates: 89 gives "1m" and 7199 gives "1h"; a negative input falls
            // through to this seconds case.
            return (int)seconds + "s";
        }

        // "CopperOre" -> "Copper Ore"
        public static string GetTypeString(this string value) {
            // The space goes only between a lowercase letter and the uppercase one after it, so
            // runs of capitals and digits get none.
            return Regex.Replace(value, "(?<=[a-z])(?=[A-Z])", " ");
        }
    }
}
