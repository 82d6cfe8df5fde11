/// <summary>
/// レイドバトルのシーン（SceneManager が画面フェードの有無を判定する）
/// </summary>
public class RaidBattleScene : BaseScene
{
}
