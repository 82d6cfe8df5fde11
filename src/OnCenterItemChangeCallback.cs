/// <summary>
/// CenterRoot の中央に来た項目が変わったときのコールバック（index は中央の項目番号）
/// </summary>
public delegate void OnCenterItemChangeCallback(int index);
