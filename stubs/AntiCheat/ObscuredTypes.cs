// Stand-in for the anti-cheat library's obscured numbers: the value is kept masked with a
// per-instance key in memory and reads back as a plain number.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
    /// <summary>
    /// This only masks the value with a random key. Unlike the anti-cheat library, nothing here
    /// checks for tampering or notifies a cheating detector.
    /// </summary>
    [Serializable]
    public struct ObscuredInt : IEquatable<ObscuredInt>
    {
        static readonly Random Keys = new Random();
        int _key;
        int _hidden;

        ObscuredInt(int value)
        {
            _key = Keys.Next(1, int.MaxValue);
            _hidden = value ^ _key;
        }

        int Value { get { return _hidden ^ _key; } }

        public static implicit operator ObscuredInt(int value) { return new ObscuredInt(value); }
        public static implicit operator int(ObscuredInt value) { return value.Value; }
        public static ObscuredInt operator ++(ObscuredInt value) { return value.Value + 1; }
        public static ObscuredInt operator --(ObscuredInt value) { return value.Value - 1; }
        public bool Equals(ObscuredInt other) { return Value == other.Value; }
        public override bool Equals(object obj) { return obj is ObscuredInt && Equals((ObscuredInt) obj); }
        public override int GetHashCode() { return Value.GetHashCode(); }
        public override string ToString() { return Value.ToString(); }
    }

    [Serializable]
    public struct ObscuredFloat : IEquatable<ObscuredFloat>
    {
        static readonly Random Keys = new Random();
        int _key;
        int _hidden;

        ObscuredFloat(float value)
        {
            _key = Keys.Next(1, int.MaxValue);
            _hidden = BitConverter.SingleToInt32Bits(value) ^ _key;
        }

        float Value { get { return BitConverter.Int32BitsToSingle(_hidden ^ _key); } }

        public static implicit operator ObscuredFloat(float value) { return new ObscuredFloat(value); }
        public static implicit operator float(ObscuredFloat value) { return value.Value; }
        public bool Equals(ObscuredFloat other) { return Value.Equals(other.Value); }
        public override bool Equals(object obj) { return obj is ObscuredFloat && Equals((ObscuredFloat) obj); }
        public override int GetHashCode() { return Value.GetHashCode(); }
        public override string ToString() { return Value.ToString(); }
    }
}
