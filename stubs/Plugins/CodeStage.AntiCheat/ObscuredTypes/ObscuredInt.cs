// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredInt (third-party plug-in).
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Holds the value as it is; nothing is encrypted. Converts to and from int both ways, so the
    /// built-in operators of int apply.
    /// </summary>
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>, IComparable<ObscuredInt>, IComparable<int>, IComparable, IFormattable
    {
        /// <summary>
        /// Kept as a plain field with no crypto key, unlike the toolkit's type, which stores the
        /// value encrypted and, while its cheating detector runs, checks a plain copy against it
        /// and reports a mismatch.
        /// </summary>
        private int _value;

        private ObscuredInt(int value)
        {
            _value = value;
        }

        public static implicit operator ObscuredInt(int value)
        {
            return new ObscuredInt(value);
        }

        public static implicit operator int(ObscuredInt value)
        {
            return value._value;
        }

        public static ObscuredInt operator ++(ObscuredInt input)
        {
            return new ObscuredInt(input._value + 1);
        }

        public static ObscuredInt operator --(ObscuredInt input)
        {
            return new ObscuredInt(input._value - 1);
        }
        public override bool Equals(object obj)
        {
            return obj is ObscuredInt && Equals((ObscuredInt)obj);
        }

        public bool Equals(ObscuredInt obj)
        {
            return _value.Equals(obj._value);
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }

        public override string ToString()
        {
            return _value.ToString();
        }

        public string ToString(string format)
        {
            return _value.ToString(format);
        }

        public string ToString(IFormatProvider provider)
        {
            return _value.ToString(provider);
        }

        public string ToString(string format, IFormatProvider provider)
        {
            return _value.ToString(format, provider);
        }

        public int CompareTo(ObscuredInt other)
        {
            return _value.CompareTo(other._value);
        }

        public int CompareTo(int other)
        {
            return _value.CompareTo(other);
        }

        public int CompareTo(object obj)
        {
            if (obj is ObscuredInt)
            {
                return CompareTo((ObscuredInt)obj);
            }
            return _value.CompareTo(obj);
        }
    }
}
