/// <summary>
/// ギルドエール演出の基底
/// </summary>
public class GBYellBaseEffect : EffectController
{
}
