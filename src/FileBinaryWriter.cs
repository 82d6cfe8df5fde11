/// <summary>
/// バイナリの書き込み（書き込み先のメモリは FileStreamWriter と同じ）
/// </summary>
public class FileBinaryWriter : FileStreamWriter
{
}
