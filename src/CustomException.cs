/// <summary>
/// ゲーム内で投げる例外
/// </summary>
public class CustomException : System.Exception
{
	public CustomException(string message) : base(message)
	{
	}
}
