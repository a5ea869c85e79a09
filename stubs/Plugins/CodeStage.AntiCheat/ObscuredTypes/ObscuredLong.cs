// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredLong (third-party plug-in).
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Holds the value as it is; nothing is encrypted. Converts to and from long both ways, so the
    /// built-in operators of long apply.
    /// </summary>
    [Serializable]
    public struct ObscuredLong : IEquatable<ObscuredLong>, IComparable<ObscuredLong>, IComparable<long>, IComparable, IFormattable
    {
        /// <summary>
        /// Kept as a plain field with no crypto key, unlike the toolkit's type, which stores the
        /// value encrypted and, while its cheating detector runs, checks a plain copy against it
        /// and reports a mismatch.
        /// </summary>
        private long _value;

        private ObscuredLong(long value)
        {
            _value = value;
        }

        public static implicit operator ObscuredLong(long value)
        {
            return new ObscuredLong(value);
        }

        public static implicit operator long(ObscuredLong value)
        {
            return value._value;
        }

        public static ObscuredLong operator ++(ObscuredLong input)
        {
            return new ObscuredLong(input._value + 1);
        }

        public static ObscuredLong operator --(ObscuredLong input)
        {
            return new ObscuredLong(input._value - 1);
        }
        public override bool Equals(object obj)
        {
            return obj is ObscuredLong && Equals((ObscuredLong)obj);
        }

        public bool Equals(ObscuredLong obj)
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

        public int CompareTo(ObscuredLong other)
        {
            return _value.CompareTo(other._value);
        }

        public int CompareTo(long other)
        {
            return _value.CompareTo(other);
        }

        public int CompareTo(object obj)
        {
            if (obj is ObscuredLong)
            {
                return CompareTo((ObscuredLong)obj);
            }
            return _value.CompareTo(obj);
        }
    }
}
