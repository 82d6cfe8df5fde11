/// <summary>
/// ダイアログの拡張通知（引数は選ばれたもの）。trueで閉じる
/// </summary>
public delegate bool DialogCallbackEx(object param);
