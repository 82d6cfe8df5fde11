/*
 * Shows and edits two arcana selections, a regular one and a miss one, inside a sub dialog. Init
 * takes from a Hashtable the two candidate id lists, the two current ids and a SelectCallback. It
 * fills both label pairs through Refresh and SetText and lays the controls out once. Each setting
 * button turns its id list into names with MakeData and opens a button list popup. A pick is
 * passed to the callback as an id rather than applied here, and Refresh is the public way to show
 * a new id.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/**
 * @brief 奥義設定サブダイアログ
 */
public class ArcanaSettingDialog : SubDialog
{
  /// コールバック
  public delegate void SelectCallback (ArcanaSettingDialog dialog, bool isRegular, int mst_arcana_id);

  // UI系.
  [SerializeField] private GameObject m_rootObj;

  // レギュラー奥義.
  [SerializeField] private UILabel    m_lblArcanaName;
  [SerializeField] private UILabel    m_lblArcanaDisc;
  [SerializeField] private UIButton   m_btnArcanaSetting;

  // ミス奥義.
  [SerializeField] private UILabel    m_lblSubArcanaName;
  [SerializeField] private UILabel    m_lblSubArcanaDisc;
  [SerializeField] private UIButton   m_btnSubArcanaSetting;

  // その他.
  [SerializeField] private UISprite       m_sprBar;
  [SerializeField] private DecorationUI   m_uiDecoBG;
  
  /// 選択奥義.
  private int m_nSelectMstArcanaId = 0;
  private int m_nSelectSubMstArcanaId = 0;

  // データリスト.
  private int[] m_nMstArcanaIds;
  private int[] m_nSubMstArcanaIds;

  /// コールバック.
  private SelectCallback        m_SelectCallback = null;

  /**
  * @brief 初期設定
  */
  public override void Init( BaseDialog.stDialogEntity param )
  {
    // Every key read below must be present with the shown type: the int values are unboxed
    // directly, so a missing or differently typed entry throws.
    var prm = param.exParam as Hashtable;

    m_nMstArcanaIds = (int[])prm[ "mst_arcana_ids" ];
    m_nSubMstArcanaIds = (int[])prm[ "sub_mst_arcana_ids" ];
    m_SelectCallback = prm[ "callback" ] as SelectCallback;
    
    OokamiUtil.SetLabelShadowL( lbTitle, "奥義設定", UtilColor.White, UtilColor.Shadow );
    
    // The regular side is filled without layout and the miss side with it, so UpdateLayout runs
    // once, after all four labels have their text.
    Refresh( true, (int)prm[ "select_mst_arcana_id" ], false );
    Refresh( false, (int)prm[ "select_sub_mst_arcana_id" ], true );
  }

  /**
  * @brief レイアウト更新
  */
  private void UpdateLayout()
  {
    // Stacks the controls top to bottom: pos_y starts at -50 and each step subtracts the element's
    // drawn height plus a gap. For example, a title 40 high moves pos_y from -50 to -120 for the
    // regular name.
    int pos_y = -50;
    // Title
    lbTitle.transform.SetPosY( pos_y );
    pos_y -= ( System.Math.Abs( (int)lbTitle.drawingDimensions.y ) + 30 );
    
    // Regular Arcana.
    m_lblArcanaName.transform.SetPosY( pos_y );
    pos_y -= ( System.Math.Abs( (int)m_lblArcanaName.drawingDimensions.y ) + 20 );

    m_lblArcanaDisc.transform.SetPosY( pos_y );
    pos_y -= ( System.Math.Abs( (int)m_lblArcanaDisc.drawingDimensions.y ) + 60 );

    m_btnArcanaSetting.transform.SetPosY( pos_y );
    pos_y -= (int)((BoxCollider)m_btnArcanaSetting.collider).size.y;

    // Bar
    m_sprBar.transform.SetPosY( pos_y );
    pos_y -= 30;
    
    // Miss Arcana.
    m_lblSubArcanaName.transform.SetPosY( pos_y );
    pos_y -= ( System.Math.Abs( (int)m_lblSubArcanaName.drawingDimensions.y ) + 20 );

    m_lblSubArcanaDisc.transform.SetPosY( pos_y );
    pos_y -= ( System.Math.Abs( (int)m_lblSubArcanaDisc.drawingDimensions.y ) + 60 );

    m_btnSubArcanaSetting.transform.SetPosY( pos_y );
    pos_y -= (int)( ((BoxCollider)m_btnSubArcanaSetting.collider).size.y + 20f );
    
    // pos_y now holds minus the total height, and shifting the root up by half of it centres the
    // stack: -600 gives 300. The arithmetic shift rounds toward negative infinity, so -601 gives
    // 301.
    m_rootObj.transform.SetPosY( -( pos_y >> 1 ) );

    // Decoration
    m_uiDecoBG.height = -pos_y;
    m_uiDecoBG.Rebuilding();
  }

  private void SetText( int mst_arcana_id, UILabel lbl_name, UILabel lbl_disc )
  {
    // Master data is keyed by the id as a string; an id with no entry shows placeholder text in
    // both labels.
    MasterArcana.Data data = MasterArcana.Get( mst_arcana_id.ToString() );
    if( data != null ){
      lbl_name.text = data.arcana_name;
      lbl_disc.text = data.arcana_desc;
    } else {
      lbl_name.text = "なし";
      lbl_disc.text = "-";
    }
  }

	public void Refresh( bool isRegular, int mst_arcana_id, bool isUpdateLayout = true )
  {
    if( isRegular ){
      m_nSelectMstArcanaId = mst_arcana_id;
      SetText( m_nSelectMstArcanaId, m_lblArcanaName, m_lblArcanaDisc );
    } else {
      m_nSelectSubMstArcanaId = mst_arcana_id;
      SetText( m_nSelectSubMstArcanaId, m_lblSubArcanaName, m_lblSubArcanaDisc );
    }
    
    if( isUpdateLayout ){
      UpdateLayout();
    }
  }
  
  /// <summary>
  /// Names come out in the same order as mst_ids, so a popup index maps straight back to an id.
  /// select_idx is left unchanged when the selected id is not in the list, and the caller starts it
  /// at -1.
  /// </summary>
  private string[] MakeData( int select_mst_id, int[] mst_ids, ref int select_idx )
  {
    var ret = new List<string>();
    for( int i = 0; i < mst_ids.Length; i++ )
    {
      var data = MasterArcana.Get( mst_ids[ i ].ToString() );
      ret.Add( data.arcana_name );
    }
    
    for( int i = 0; i < mst_ids.Length; i++ )
    {
      if( select_mst_id == mst_ids[ i ] )
      {
        select_idx = i;
        break;
      }
    }
    
    return ret.ToArray();
  }
  
  private void ShowSetting( bool isRegular, int select_mst_id, int[] mst_id_tbl )
  {
    int select_idx = -1;
    var data_tbl = MakeData( select_mst_id, mst_id_tbl, ref select_idx );
    
    // An empty id list yields an empty name array, and the method ends here with a notice popup
    // instead of an empty list.
    if( data_tbl == null || data_tbl.Length <= 0 )
    {
      // 該当するアルカナがない.
      SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupOneBtnPlane( TextGetter.Get("Mystery_Setting"), TextGetter.Get("Mystery_NoSetting") );
      return;
    }
    
    SingletonMonoBehaviour<MenuManager>.Instance.ShowPopupButtonListDialog(
      TextGetter.Get("Mystery"), 
      string.Empty, 
      data_tbl, 
      (int idx, string result) =>
      {
        // The lambda captures isRegular and the id table, so each popup reports back for the list
        // it was opened with; the labels change only when Refresh is called with that id.
        m_SelectCallback( this, isRegular, mst_id_tbl[ idx ] );
        return true;
      }, 
      select_idx );
  }

  /**
  * @brief 指定サイズ適用
  */
  public override void SetSize( Vector2 size )
  {
  }

  /**
  * @brief ダイアログを閉じるボタン
  */
  public void OnClickClose()
  {
    OokamiSoundManager.PlaySeCancel();
    SingletonMonoBehaviour<MenuManager>.Instance.ClosePopup( this.code );
  }

  /**
  * @brief レギュラー奥義設定ボタン
  */
  public void OnClickRegularArcanaSetting()
  {
    OokamiSoundManager.PlaySeTap();
    ShowSetting( true, m_nSelectMstArcanaId, m_nMstArcanaIds );
  }
  
  /**
  * @brief ミス奥義設定ボタン
  */
  public void OnClickSubArcanaSetting()
  {
    OokamiSoundManager.PlaySeTap();
    ShowSetting( false, m_nSelectSubMstArcanaId, m_nSubMstArcanaIds );
  }
}
