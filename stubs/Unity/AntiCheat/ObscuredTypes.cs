// Stand-in for Anti-Cheat Toolkit's obscured types (not available here): they hold the plain value, without obfuscation.
namespace CodeStage.AntiCheat.ObscuredTypes {
    public struct ObscuredDouble {
        /// <summary>
        /// Holds the value itself; the toolkit's type keeps it encrypted with a random key.
        /// </summary>
        private double value;

        public static implicit operator ObscuredDouble(double value) {
            return new ObscuredDouble { value = value };
        }

        public static implicit operator double(ObscuredDouble value) {
            return value.value;
        }

        public override string ToString() {
            return value.ToString();
        }
    }

    public struct ObscuredInt {
        private int value;

        public static implicit operator ObscuredInt(int value) {
            return new ObscuredInt { value = value };
        }

        public static implicit operator int(ObscuredInt value) {
            return value.value;
        }

        public override string ToString() {
            return value.ToString();
        }
    }
}
