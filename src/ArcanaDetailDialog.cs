/*
 * Shows an arcana's icon, name, description, GP cost and uses, in either a detail layout or a
 * use-confirmation layout. Init reads its inputs from a Hashtable in exParam, sets up the buttons
 * and title for the layout, and fills the labels. It then grows or shrinks the window by the
 * change in the description label's drawn height. Each button plays a sound, passes an
 * eCallbackResult as an int to the callback and closes the popup. During the single-battle
 * tutorial, the whole hierarchy moves to a dedicated layer.
 */
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// スキル詳細ダイアログ
/// </summary>
public class ArcanaDetailDialog : SubDialog
{
    /// <summary>
    /// コールバックに渡ってくる結果
    /// </summary>
    public enum eCallbackResult
    {
        /// <summary>
        /// The callback receives these as ints: Cancel 0, Ok 1, Run 2.
        /// </summary>
        Cancel, // イベントトップ : キャンセル（がない！）
        Ok,     // イベントトップ : OK
        Run,    // テスト挑戦
        Num,
    }

    public  enum eLayout
    {
        Detail, // 詳細確認
        Use,    // 使用確認
        Num,
    }

    private enum eLabelKind
    {
        ArcanaName, // スキル名
        ArcanaDisc, // 説明文
        GP,         // スキルコスト
        Count,      // 使用回数
        Num,
    }

    private const float CONST_MANA_INTERVAL = 13f;
    [SerializeField]
    private ArcanaIcon m_ArcanaIcon;
    [SerializeField]
    private DecorationUI m_Window;

    [SerializeField]
    private UILabel[] m_lblLabels = new UILabel[ ( int )eLabelKind.Num ];

    [SerializeField]
    private UIButton[] m_Buttons = new UIButton[3];

    public override void Init( stDialogEntity param )
    {
        // シングルチュートリアル中なら専用レイヤーに変更
        if(SingletonMonoBehaviour<SingleBattleTutorialManager>.isInstance && SingletonMonoBehaviour<SingleBattleTutorialManager>.Instance.isTutorial) {
            // SetLayer recurses through every child, so the whole dialog renders on the tutorial
            // layer.
            SetLayer(gameObject, LayerMask.NameToLayer("FLForeGroundEffect"));
        }


        // Init reads the keys callback, layout, mst_arcana_id, unit_type and limit_use_count. The
        // int keys are unboxed directly, so each must hold a boxed int; a missing key yields null
        // and the unboxing throws.
        var p = param.exParam as Hashtable;

        callback = p[ "callback" ] as DialogCallback;

        // Any layout value other than Use falls through to the Detail setup.
        eLayout layout = ( eLayout )( int )p[ "layout" ];

        switch( layout )
        {
        case eLayout.Detail:
        default:
            OokamiUtil.SetLabelShadowL( lbTitle, TextGetter.Get( "Guild_Battle_Arcana_Detail_Popup_Title" ), UtilColor.White, UtilColor.Shadow );
            m_Buttons[ 0 ].gameObject.SetActive( false );
            m_Buttons[ 2 ].gameObject.SetActive( false );
            OokamiUtil.SetLabelOutlineM( lbCenter, TextGetter.Get( "Dialog_Btn" ), UtilColor.White, UtilColor.GreenOutLine );
            break;
        case eLayout.Use:
            OokamiUtil.SetLabelShadowL( lbTitle, TextGetter.Get( "Guild_Battle_Arcana_Use_Popup_Title"), UtilColor.White, UtilColor.Shadow );
            m_Buttons[ 1 ].gameObject.SetActive( false );
            OokamiUtil.SetLabelOutlineM( lbLeft, TextGetter.Get( "No" ),       UtilColor.White, UtilColor.GreenOutLine );
            OokamiUtil.SetLabelOutlineM( lbRight,TextGetter.Get( "Guild_Battle_Arcana_Use_Popup_Use" ), UtilColor.White, UtilColor.RedOutLine );
            break;
        }

        #region 内容設定
        // The description height is measured before and after the text is set, and the window
        // changes by the difference. For example, going from 40 to 76 adds 36 to the window
        // height.
        int nowHeight = Math.Abs( ( int )m_lblLabels[ ( int )ArcanaDetailDialog.eLabelKind.ArcanaDisc ].drawingDimensions.y );

        int masterId = ( int )p[ "mst_arcana_id" ];
        var unitType = ( OokamiConst.eUnitType )( int )p[ "unit_type" ];
        var master = MasterArcana.Get( masterId.ToString() );
        SettingArcana( master, ( int )p[ "limit_use_count" ], unitType );

        int newHeight = Math.Abs( ( int )m_lblLabels[ ( int )ArcanaDetailDialog.eLabelKind.ArcanaDisc ].drawingDimensions.y );
        m_Window.height += ( newHeight - nowHeight );
        // The decoration is rebuilt so that the new height takes effect.
        m_Window.Rebuilding();
        #endregion

    }

    /// <summary>
    /// テキスト設定
    /// </summary>
    /// <param name="eKind"></param>
    /// <param name="text"></param>
    private void SetText( eLabelKind eKind, string text )
    {
        m_lblLabels[ ( int )eKind ].text = text;
    }

    /// <summary>
    /// 魔法表示用の情報を描画反映
    /// </summary>
    /// <param name="arcana"></param>
    /// <param name="limit_use_count"></param>
    /// <param name="unit_type"></param>
    private void SettingArcana( MasterArcana.Data arcana, int limit_use_count, OokamiConst.eUnitType unit_type = OokamiConst.eUnitType.None )
    {
        if( arcana != null )
        {
            m_ArcanaIcon.OnSetup( arcana, ArcanaIcon.eLayout.All );
            SetText( eLabelKind.ArcanaName, arcana.arcana_name );
            SetText( eLabelKind.ArcanaDisc, arcana.arcana_desc );
            SetText( eLabelKind.GP, arcana.GetUseGpCostText( unit_type ) );
            // A negative limit shows the full count. With use_count 3, a limit of -1 displays
            // "3/3" and a limit of 1 displays "1/3".
            SetText( eLabelKind.Count, ( limit_use_count < 0 ? arcana.use_count.ToString() : limit_use_count.ToString() ) + "/" + arcana.use_count);
        }
        else
        {
            // When there is no master record, the popup closes immediately, and Init still goes on
            // to adjust the height.
            MenuManager.Instance.ClosePopup( code );
        }
    }

    /// <summary> 
    /// コールバック引数 ( 0:いいえ, 1:はい, 2:出撃する(ユニット選択へ) )
    /// </summary>
    private void OnCallback( eCallbackResult result )
    {
        // The popup closes whether or not a callback is set, and the callback's return value is
        // not used to keep it open.
        if( callback != null )
        {
            callback( (int)result );
        }

        MenuManager.Instance.ClosePopup( code );
    }

    #region ボタン

    public void OnClickOk()
    {
        OokamiSoundManager.PlaySeOk();
        OnCallback( eCallbackResult.Ok );
    } 
    
    public void OnClickCancel()
    {
        OokamiSoundManager.PlaySeCancel();
        OnCallback( eCallbackResult.Cancel );
    }

    public void OnClickRun() {
        // A tap is counted whenever the tutorial manager exists, without checking isTutorial.
        if(SingletonMonoBehaviour<SingleBattleTutorialManager>.isInstance) {
            SingletonMonoBehaviour<SingleBattleTutorialManager>.Instance.TapCountAdd(1);
        }
        OokamiSoundManager.PlaySeOk();
        OnCallback( eCallbackResult.Run );
    }

    /// <summary>
    /// Sets the layer depth-first on the object and all its descendants. A null object ends that
    /// branch.
    /// </summary>
    public void SetLayer(GameObject gameObject, int layerNo) {
        if(gameObject == null) { return; }

        gameObject.layer = layerNo;
        foreach (Transform n in gameObject.transform) {
            SetLayer(n.gameObject, layerNo);
        }
    }

    #endregion
}
