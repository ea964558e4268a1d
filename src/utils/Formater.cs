namespace meldenex.utils {
    public static class Formater {
        public static string FormatNumber(this double value, bool showDecimals) {
            throw new System.NotImplementedException();
        }

        public static string FormatNumber(this long value, bool showDecimals) {
            throw new System.NotImplementedException();
        }

        public static string FormatNumber(this int value, bool showDecimals) {
            throw new System.NotImplementedException();
        }

        public static string FormatTimeSingle(double seconds) {
            throw new System.NotImplementedException();
        }

        public static string GetTypeString(this string value) {
            throw new System.NotImplementedException();
        }
    }
}
