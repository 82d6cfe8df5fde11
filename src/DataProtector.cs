/// <summary>
/// メモリ上の値の保護：値を保持キーとのXORで隠す。Mask is its own inverse, so the same call both
/// hides a value for storing and reveals a stored one.
/// </summary>
public class DataProtector
{
	private readonly int m_Key = new System.Random().Next(int.MinValue, int.MaxValue);

	public int Mask(int value)
	{
		return value ^ m_Key;
	}

	public float Mask(float value)
	{
		return System.BitConverter.Int32BitsToSingle(System.BitConverter.SingleToInt32Bits(value) ^ m_Key);
	}
}
