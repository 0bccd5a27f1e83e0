/*
 * Wraps int, float, string and bool values in structs that convert implicitly to and from the
 * plain types, so they can stand in for them in code. SafeInt keeps its number XORed with a
 * constant, and SafeString keeps each character shifted down by one code point. Both undo this on
 * every read of Value. SafeFloat and SafeBool store their value unchanged. Each constructor sets
 * the value through its Value setter, so the stored form is produced in one place per type.
 */
using System;

namespace Saga.Security
{
    /// <summary>
    /// Key XOR dectpted int value encrypted memory storage in SagaPlayer
    /// </summary>
    public struct SafeInt
    {
        int _value;

        /// <summary>
        /// InMemory SafeInt object value
        /// </summary>
        public int Value
        {
            // XOR is its own inverse, so the getter undoes the setter: setting 5 stores 5 ^ 0xF0 =
            // 245, and reading gives 245 ^ 0xF0 = 5.
            get { return _value ^ 0xF0; }
            set { _value = value ^ 0xF0; }
        }

        public SafeInt(int value)
        {
            // The field must be assigned before the property setter can be called inside a struct
            // constructor.
            _value = 0;
            Value = value;
        }

        public override string ToString()
        {
            return Value.ToString();
        }

        public static implicit operator SafeInt(int x) { return new SafeInt(x); }

        /// <summary>
        /// The cast truncates toward zero, so 2.9 becomes 2 and -2.9 becomes -2.
        /// </summary>
        public static implicit operator SafeInt(float x) { return new SafeInt((int)x); }

        public static implicit operator SafeInt(double x) { return new SafeInt((int)x); }

        public static implicit operator int(SafeInt x) { return x.Value; }

        public static implicit operator float(SafeInt x) { return x.Value; }

    }

    /// <summary>
    /// In memory storage for float value
    /// </summary>
    public struct SafeFloat
    {
        Single _value;
        /// <summary>
        /// float value
        /// </summary>
        public Single Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public SafeFloat(Single value)
        {
            _value = 0;
            Value = value;
        }

        public override string ToString()
        {
            return Value.ToString();
        }


        public static implicit operator SafeFloat(Single x) { return new SafeFloat(x); }

        public static implicit operator SafeFloat(int x) { return new SafeFloat(x); }

        public static implicit operator Single(SafeFloat x) { return x.Value; }

        /// <summary>
        /// Truncates toward zero like a plain cast, so 3.7f gives 3.
        /// </summary>
        public static implicit operator int(SafeFloat x) { return (int)x.Value; }

    }


    /// <summary>
    /// In memory storage for string container
    /// </summary>
    public struct SafeString
    {
        string _value;
        /// <summary>
        /// InMemory SafeString object value
        /// </summary>
        public string Value
        {
            get
            {
                string s = "";
                if (_value != null)
                {
                    for (int i = 0; i < _value.Length; i++)
                    {
                        // Shifts each stored character back up by one, reversing the setter; a
                        // null field reads as an empty string.
                        s += ((char)(_value[i] + 1)).ToString();
                    }
                }
                return s;
            }
            set
            {
                // Null input is stored as an empty string.
                _value = "";
                if (value != null)
                {
                    for (int i = 0; i < value.Length; i++)
                    {
                        // Stores each character one code point lower, so "b" is kept as "a".
                        _value += ((char)(value[i] - 1)).ToString();
                    }
                }
            }
        }

        public SafeString(string value)
        {
            _value = "";
            Value = value;
        }

        public override string ToString()
        {
            return Value;
        }

        public static implicit operator SafeString(string x) { return new SafeString(x); }

        public static implicit operator string(SafeString x) { return x.Value; }

        public bool IsValid()
        {
            // The stored form has the same length as the original text, so this is true exactly
            // when a non-empty string was set; a default-constructed SafeString has a null field
            // and returns false.
            return !string.IsNullOrEmpty(_value);
        }

        /// <summary>
        /// Compares the decoded text with the other object's ToString, so a SafeString equals a
        /// plain string with the same text, and two SafeStrings compare by their Value.
        /// </summary>
        public override bool Equals(object obj) { return obj != null && Value == obj.ToString(); }

        public override int GetHashCode() { return Value.GetHashCode(); }
    }

    /// <summary>
    /// In memory storage for bool values
    /// </summary>
    public struct SafeBool
    {
        bool _value;
        /// <summary>
        /// InMemory SafeLock object Value
        /// </summary>
        public bool Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public SafeBool(bool value)
        {
            _value = false;
            Value = value;
        }

        public override string ToString()
        {
            return Value.ToString();
        }


        public static implicit operator SafeBool(bool x)
        {
            return (x) ? new SafeBool(true) : new SafeBool(false);
        }

        /// <summary>
        /// Only the conversion to bool is explicit; the conversion to string is implicit and yields
        /// "True" or "False".
        /// </summary>
        public static explicit operator bool(SafeBool x) { return x.Value; }

        public static implicit operator string(SafeBool x) { return x.Value.ToString(); }
    }


}
