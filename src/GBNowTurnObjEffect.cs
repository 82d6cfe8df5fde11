/// <summary>
/// ヘッダの手番表示（再生中の側が今の手番）
/// </summary>
public class GBNowTurnObjEffect : EffectController
{
}
