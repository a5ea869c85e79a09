// Stand-in for CodeStage Anti-Cheat Toolkit's ObscuredBool (third-party plug-in).
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Holds the value as it is; nothing is encrypted. Converts to and from bool both ways, so the
    /// built-in operators of bool apply.
    /// </summary>
    [Serializable]
    public struct ObscuredBool : IEquatable<ObscuredBool>, IComparable<ObscuredBool>, IComparable<bool>, IComparable
    {
        private bool _value;

        private ObscuredBool(bool value)
        {
            _value = value;
        }

        public static implicit operator ObscuredBool(bool value)
        {
            return new ObscuredBool(value);
        }

        public static implicit operator bool(ObscuredBool value)
        {
            return value._value;
        }

        public override bool Equals(object obj)
        {
            return obj is ObscuredBool && Equals((ObscuredBool)obj);
        }

        public bool Equals(ObscuredBool obj)
        {
            return _value == obj._value;
        }

        public override int GetHashCode()
        {
            return _value.GetHashCode();
        }

        public override string ToString()
        {
            return _value.ToString();
        }

        public int CompareTo(ObscuredBool other)
        {
            return _value.CompareTo(other._value);
        }

        public int CompareTo(bool other)
        {
            return _value.CompareTo(other);
        }

        public int CompareTo(object obj)
        {
            if (obj is ObscuredBool)
            {
                return CompareTo((ObscuredBool)obj);
            }
            return _value.CompareTo(obj);
        }
    }
}
