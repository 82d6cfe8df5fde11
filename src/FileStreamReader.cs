/*
 * Keeps the bytes from SetBytes and decodes all of them as UTF-8 on every ReadToEnd; it is empty
 * until set.
 */
using System.Text;

/// <summary>
/// テキストの読み込み（UTF-8）
/// </summary>
public class FileStreamReader : FileIO.IFileReader
{
	private byte[] m_bytes = new byte[0];

	public void SetBytes(byte[] bytes)
	{
		m_bytes = bytes;
	}

	public string ReadToEnd()
	{
		return Encoding.UTF8.GetString(m_bytes);
	}
}
