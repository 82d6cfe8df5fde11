using System.IO;
using System.Text;

/// <summary>
/// バイナリの書き込み
/// </summary>
public class FileBinaryWriter : FileIO.IFileWriter
{
	private MemoryStream m_stream = new MemoryStream();

	public void Write(string str)
	{
		byte[] bytes = Encoding.UTF8.GetBytes(str);
		m_stream.Write(bytes, 0, bytes.Length);
	}

	public void Write(byte[] bytes)
	{
		m_stream.Write(bytes, 0, bytes.Length);
	}

	public byte[] GetBytes()
	{
		return m_stream.ToArray();
	}
}
