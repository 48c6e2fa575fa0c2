// Stand-in for CodeStage Anti-Cheat Toolkit's obscured value types (CodeStage.AntiCheat.ObscuredTypes): each
// holds its plain value and converts to and from it. Nothing is encrypted here, so RandomizeCryptoKey has
// no key to change.
using System;

namespace CodeStage.AntiCheat.ObscuredTypes
{
	[Serializable]
	public struct ObscuredInt
	{
		/// <summary>
		/// Unity serializes no private field without SerializeField, so this value is not saved
		/// with a scene or prefab, unlike the toolkit's types, whose hidden fields Unity does
		/// serialize.
		/// </summary>
		int value;

		public void RandomizeCryptoKey() { }

		public static implicit operator int(ObscuredInt o) { return o.value; }
		public static implicit operator ObscuredInt(int v) { return new ObscuredInt { value = v }; }
		public static ObscuredInt operator ++(ObscuredInt o) { return o.value + 1; }

		public override string ToString() { return value.ToString(); }
	}

	[Serializable]
	public struct ObscuredLong
	{
		long value;

		public void RandomizeCryptoKey() { }

		public static implicit operator long(ObscuredLong o) { return o.value; }
		public static implicit operator ObscuredLong(long v) { return new ObscuredLong { value = v }; }

		public override string ToString() { return value.ToString(); }
	}

	[Serializable]
	public struct ObscuredFloat
	{
		float value;

		public static implicit operator float(ObscuredFloat o) { return o.value; }
		public static implicit operator ObscuredFloat(float v) { return new ObscuredFloat { value = v }; }

		public override string ToString() { return value.ToString(); }
	}

	[Serializable]
	public struct ObscuredDouble
	{
		double value;

		public void RandomizeCryptoKey() { }

		public static implicit operator double(ObscuredDouble o) { return o.value; }
		public static implicit operator ObscuredDouble(double v) { return new ObscuredDouble { value = v }; }

		public override string ToString() { return value.ToString(); }
	}

	[Serializable]
	public struct ObscuredBool
	{
		bool value;

		public void RandomizeCryptoKey() { }

		public static implicit operator bool(ObscuredBool o) { return o.value; }
		public static implicit operator ObscuredBool(bool v) { return new ObscuredBool { value = v }; }

		public override string ToString() { return value.ToString(); }
	}
}
