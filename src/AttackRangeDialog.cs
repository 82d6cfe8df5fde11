/*
 * Sizes the range sprite from an encoded range number, taken either as a raw int in exParam or
 * from a unit master's unit_range. A unit master also fills in the shot fire type name and icon.
 */
using UnityEngine;

public class AttackRangeDialog : SubDialog
{
    [SerializeField]
    private UISprite m_range;
    [SerializeField]
    private UISprite m_shotTypeIcon;
    [SerializeField]
    private UILabel m_shotTypeName;

    private static readonly int WIDTH = 64;
    private static readonly int[] HEIGHT = { 408, 90, 136, 180, 226, 271, 317, 363, 408, 408 };

    public override void Init( stDialogEntity param )
    {
        // MasterUnit.MasterUnitDataの場合は、値を分解してサイズを調整
        // ユニット詳細画面からの表示
        var data = param.exParam as MasterUnit.MasterUnitData;
        int range;

        if( data == null )
        {
            // When exParam is not a unit master, it must be a boxed int.
            range = ( int )param.exParam;
        }
        else
        {
            range = data.unit_range;
        }

        // The range is read by digits: hundreds give the shot type, tens give the horizontal count
        // capped at 4, and ones index HEIGHT. For example, 231 gives type 2, which moves the
        // sprite to y -183 with offset 45. The width is 64 + 64 × 3 = 256 and the height is 90 +
        // 45 = 135.
        int shotType = range / 100;
        int offsetY = 0;

        if( shotType != 1 )
        {
            offsetY = 45;
            m_range.transform.SetPosY( -183.0f );
        }

        int horizontal = range % 100 / 10;
        if( horizontal > 4 )
        {
            horizontal = 4;
        }

        int vertical = range % 10;
        // Type 3 forces row 2 with offset -44, which gives a height of 136 - 44 = 92.
        if( shotType == 3 )
        {
            vertical = 2;
            offsetY = -44;
        }
        m_range.width = WIDTH + WIDTH * horizontal;
        m_range.height = HEIGHT[ vertical ] + offsetY;

        // A raw int carries no shot fire code, so the labels stay untouched.
        if( data == null ) { return; }
        OokamiUtil.SetLabelS( m_shotTypeName, TextGetter.Get( "ShotFireType_" + data.unit_shot_fire_cd ) );
        // The "00" format pads the code to two digits, so 3 becomes "03".
        m_shotTypeIcon.spriteName = "unit_icon_attacktype" + data.unit_shot_fire_cd.ToString( "00" );
    }

    public void OnClickClose()
    {
        OokamiSoundManager.PlaySeOk();
        MenuManager.Instance.ClosePopup( code );
    }
}
