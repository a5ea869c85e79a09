// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredFloat (third-party plug-in).
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Holds the value as it is; nothing is encrypted. Converts to and from float both ways, so the
    /// built-in operators of float apply.
    /// </summary>
    [Serializable]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>, IComparable<ObscuredFloat>, IComparable<float>, IComparable, IFormattable
    {
        /// <summary>
        /// Kept as a plain field with no crypto key, unlike the toolkit's type, which stores the
        /// value encrypted and, while its cheating detector runs, checks a plain copy against it
        /// and reports a mismatch.
        /// </summary>
        private float _value;

        private ObscuredFloat(float value)
        {
            _value = value;
        }

        public static implicit operator ObscuredFloat(float value)
        {
            return new ObscuredFloat(value);
        }

        public static implicit operator float(ObscuredFloat value)
        {
            return value._value;
        }

        public static ObscuredFloat operator ++(ObscuredFloat input)
        {
            return new ObscuredFloat(input._value + 1);
        }

        public static ObscuredFloat operator --(ObscuredFloat input)
        {
            return new ObscuredFloat(input._value - 1);
        }
        public override bool Equals(object obj)
        {
            return obj is ObscuredFloat && Equals((ObscuredFloat)obj);
        }

        public bool Equals(ObscuredFloat obj)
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

        public int CompareTo(ObscuredFloat other)
        {
            return _value.CompareTo(other._value);
        }

        public int CompareTo(float other)
        {
            return _value.CompareTo(other);
        }

        public int CompareTo(object obj)
        {
            if (obj is ObscuredFloat)
            {
                return CompareTo((ObscuredFloat)obj);
            }
            return _value.CompareTo(obj);
        }
    }
}
