/// <summary>
/// デバッグコマンドの基底（DebugManagerに登録して、毎フレーム更新・描画、コマンド入力を受け取る）
/// </summary>
public abstract class DebugCommandBase
{
	/// <summary>コマンド名（「//d コマンド名 引数…」のコマンド名）</summary>
	public abstract string GetName();

	/// <summary>コマンド名以降の引数を受け取る。処理したらtrue</summary>
	public abstract bool OnMessage( string[] args );

	/// <summary>毎フレームの更新</summary>
	public abstract void UpDate( float deltaTime );

	/// <summary>OnGUIからの描画</summary>
	public abstract void OnGui();
}
