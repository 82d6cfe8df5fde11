/// <summary>
/// ダイアログのボタン通知（引数はボタン番号）。trueで閉じる
/// </summary>
public delegate bool DialogCallback(int index);
