/*
 * Edits whether each of three games uses the regular or the miss formation. Init copies three
 * flags from the Hashtable into m_isRegulars and the paired toggles. Each of the six click
 * handlers changes one game, and Save hands the flag array to the callback.
 */
using System.Collections;
using UnityEngine;

/**
 * @brief ギルドイベント 編成設定ダイアログスクリプト
 */
public class GuildMenuSettingRegularDialog : SubDialog
{
  private const int ARRAY_NUM = 3; // 本来は4だが、編成は1,2,3で固定のためここでは直で3を指定している
  
  public delegate void Callback( bool[] isRegulars);
  private Callback m_ClickCallback;
  
  /// <summary>
  /// Index i is game i+1; each game has one regular and one miss toggle, set to opposite values by
  /// OnChange.
  /// </summary>
  [SerializeField] UIToggle[] m_tglRegular = new UIToggle[ ARRAY_NUM ];
  [SerializeField] UIToggle[] m_tglMiss = new UIToggle[ ARRAY_NUM ];
  
  private bool[] m_isRegulars = new bool[ ARRAY_NUM ];

  /**
  * @brief Initializes the instance.
  */
  public override void Init( BaseDialog.stDialogEntity param )  
  {
    var prm = param.exParam as Hashtable;

    // No sound flag is passed here, so opening the dialog plays no sound effect.
    OnChange( 0, (bool)prm[ "isRegular1" ] );
    OnChange( 1, (bool)prm[ "isRegular2" ] );
    OnChange( 2, (bool)prm[ "isRegular3" ] );
    m_ClickCallback = prm[ "callback" ] as Callback;
  }

  /**
  * @brief 指定サイズ適用
  */
  public override void SetSize( Vector2 size )
  {
  }
  
  /**
  * @brief レギュラー選択時
  */
  private void OnChange( int game_number, bool isRegular, bool isPlaySe = false )
  {
    m_isRegulars[ game_number ] = isRegular;
    
    UIToggle tgl_regular = m_tglRegular[ game_number ];
    UIToggle tgl_miss = m_tglMiss[ game_number ];
    
    // Both toggles are set explicitly, so after each call the pair shows opposite values whichever
    // one was tapped.
    tgl_regular.value = isRegular;
    tgl_miss.value = !isRegular;
    
    if( isPlaySe )
    {
      OokamiSoundManager.PlaySeOk();
    }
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
  * @brief 1戦目をレギュラーに選択した時
  */
  public void OnClickRegular1()
  {
    OnChange( 0, true, true );
  }
  
  /**
  * @brief 1戦目をミスに選択した時
  */
  public void OnClickMiss1()
  {
    OnChange( 0, false, true );
  }

  /**
  * @brief 2戦目をレギュラーに選択した時
  */
  public void OnClickRegular2()
  {
    OnChange( 1, true, true );
  }
  
  /**
  * @brief 2戦目をミスに選択した時
  */
  public void OnClickMiss2()
  {
    OnChange( 1, false, true );
  }

  /**
  * @brief 3戦目をレギュラーに選択した時
  */
  public void OnClickRegular3()
  {
    OnChange( 2, true, true );
  }
  
  /**
  * @brief 3戦目をミスに選択した時
  */
  public void OnClickMiss3()
  {
    OnChange( 2, false, true );
  }  
  
  /**
  * @brief 保存ボタン
  */ 
  public void OnClickSave()
  {
    OokamiSoundManager.PlaySeOk();
    if( m_ClickCallback != null )
    {
    		// The callback receives the dialog's own array, not a copy, and saving does not close
    		// the dialog.
    		m_ClickCallback( m_isRegulars );
    }
  }
}
