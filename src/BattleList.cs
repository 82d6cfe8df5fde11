using System.Collections.Generic;

/// <summary>
/// 軍団戦の成績（battle/record の battle_list の一件）
/// 成績画面はこの一覧をそのままリスト生成に渡すだけで、項目を読む呼び出し元はまだ無い。
/// </summary>
public class BattleList
{
	public BattleList(Dictionary<string, object> data)
	{
	}
}
