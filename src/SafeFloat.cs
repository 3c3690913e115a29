using System;

/// <summary>
/// A float kept in memory only as its bits XOR-ed with a random key, so a memory scanner does not
/// find the plain value. Each new value gets a new key.
/// </summary>
public struct SafeFloat
{
	private static readonly Random keys = new Random();

	private int key;
	private int maskedValue;

	public SafeFloat(float value)
	{
		lock (keys)
		{
			key = keys.Next(int.MinValue, int.MaxValue);
		}
		maskedValue = BitConverter.ToInt32(BitConverter.GetBytes(value), 0) ^ key;
	}

	public float GetValue()
	{
		return BitConverter.ToSingle(BitConverter.GetBytes(maskedValue ^ key), 0);
	}

	public static SafeFloat operator +(SafeFloat a, SafeFloat b)
	{
		return new SafeFloat(a.GetValue() + b.GetValue());
	}

	public static SafeFloat operator -(SafeFloat a, SafeFloat b)
	{
		return new SafeFloat(a.GetValue() - b.GetValue());
	}
}
