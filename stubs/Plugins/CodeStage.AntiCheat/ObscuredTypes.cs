// Stands in for Anti-Cheat Toolkit's obscured types: values kept XOR-masked with a per-instance random key.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// Only the XOR masking is kept: unlike Anti-Cheat Toolkit's obscured types, no fake plain copy
    /// is held or compared, so the cheating detector is never notified. The same holds for the bool
    /// and string types below.
    /// </summary>
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        private int m_Key;
        private int m_Hidden;

        private ObscuredInt(int value)
        {
            m_Key = ObscuredValue.NewKey();
            m_Hidden = value ^ m_Key;
        }

        private int Value { get { return m_Hidden ^ m_Key; } }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.Value; }
        public static ObscuredInt operator ++(ObscuredInt input) { return new ObscuredInt(input.Value + 1); }
        public static ObscuredInt operator --(ObscuredInt input) { return new ObscuredInt(input.Value - 1); }

        public bool Equals(ObscuredInt other) { return Value == other.Value; }
        public override bool Equals(object obj) { return obj is ObscuredInt o && Equals(o); }
        public override int GetHashCode() { return Value.GetHashCode(); }
        public override string ToString() { return Value.ToString(); }
    }

    public struct ObscuredBool : IEquatable<ObscuredBool>
    {
        private int m_Key;
        private int m_Hidden;

        private ObscuredBool(bool value)
        {
            m_Key = ObscuredValue.NewKey();
            m_Hidden = (value ? 1 : 0) ^ m_Key;
        }

        private bool Value { get { return (m_Hidden ^ m_Key) != 0; } }

        public static implicit operator ObscuredBool(bool value) { return new ObscuredBool(value); }
        public static implicit operator bool(ObscuredBool value) { return value.Value; }

        public bool Equals(ObscuredBool other) { return Value == other.Value; }
        public override bool Equals(object obj) { return obj is ObscuredBool o && Equals(o); }
        public override int GetHashCode() { return Value.GetHashCode(); }
        public override string ToString() { return Value.ToString(); }
    }

    public sealed class ObscuredString : IEquatable<ObscuredString>
    {
        private readonly char[] m_Key;
        private readonly char[] m_Hidden;

        private ObscuredString(string value)
        {
            m_Key = new char[Math.Max(1, Math.Min(value.Length, 8))];
            for (int i = 0; i < m_Key.Length; i++)
            {
                m_Key[i] = (char)ObscuredValue.NewKey();
            }
            m_Hidden = new char[value.Length];
            for (int i = 0; i < value.Length; i++)
            {
                m_Hidden[i] = (char)(value[i] ^ m_Key[i % m_Key.Length]);
            }
        }

        private string Value
        {
            get
            {
                char[] plain = new char[m_Hidden.Length];
                for (int i = 0; i < plain.Length; i++)
                {
                    plain[i] = (char)(m_Hidden[i] ^ m_Key[i % m_Key.Length]);
                }
                return new string(plain);
            }
        }

        public static implicit operator ObscuredString(string value) { return value == null ? null : new ObscuredString(value); }
        public static implicit operator string(ObscuredString value) { return value == null ? null : value.Value; }

        public bool Equals(ObscuredString other) { return other != null && Value == other.Value; }
        public override bool Equals(object obj) { return obj is ObscuredString o && Equals(o); }
        public override int GetHashCode() { return Value.GetHashCode(); }
        public override string ToString() { return Value; }
    }

    internal static class ObscuredValue
    {
        public static int NewKey()
        {
            return Random.Shared.Next(1, int.MaxValue);
        }

        // The plain value of a boxed obscured value (for writers such as SimpleJson); anything else unchanged.
        public static object Unmask(object value)
        {
            switch (value)
            {
                case ObscuredInt i: return (int)i;
                case ObscuredBool b: return (bool)b;
                case ObscuredString s: return (string)s;
                default: return value;
            }
        }
    }
}
