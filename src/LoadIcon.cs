/*
 * Shows one icon, either as a texture loaded through ResourceDetail or as a sprite whose atlas
 * ResourceAtlas loads asynchronously. An optional frame is added for unit or core icons.
 * SetIconSprite stores the sprite name, shot type and rarity, then starts a coroutine on the
 * MenuManager that waits for the atlas and passes it to SetIconAtlas. That coroutine and each call
 * share m_LoadSerial, so only the latest request is drawn. A loaded texture resource is held until
 * it is replaced or the object is destroyed.
 */
using System.Collections.Generic;
using UnityEngine;

public class LoadIcon : MonoBehaviour {

	[SerializeField] protected UITexture m_IconTexture = null;	// テクスチャロードしたリソースのテクスチャタイプ
	[SerializeField] protected UISprite m_IconSprite = null;	// スプライトロードしたリソースのスプライト
	[SerializeField] protected UISprite m_IconFrame = null;		// ショットタイプと、レアリティ表示用

	protected int m_ShotType = 0 ;								//	種別：ボスかいわんか等　コア以外利用不可
	protected int m_Rarity = 0 ;								//	レアリティ コア以外利用不可

	private ulong m_uKey = 0 ;									// 管理Key、自分のキャラ画像だけ差し替えられるように表示と同時に更新
	private string m_SpriteNameDefault = null ;					// デフォルトのスプライト名
	protected string m_SpriteName = null ;						// 現在のスプライト名

	/// <summary>リソースクラス</summary>
	protected ResourceObj	m_IconResource = null;				// リソース。利用時にはNULLにしない

	private UIAtlas	m_AtlasDfeault = null ;							// デフォルトのアトラス
	private bool m_isCore = false ;									// コアかどうかのフラグ

	/// <summary>
	/// This is false while an atlas request is pending; callers poll it through
	/// isAtlasLoadComplete.
	/// </summary>
	private bool m_isAtlasLoadComp = true ;							//	アトラスロード完了フラグ

	/// <summary>
	/// Each SetIconSprite call increments this. A coroutine whose captured number no longer matches
	/// drops its atlas.
	/// </summary>
	private int m_LoadSerial = 0 ;									// 最新のアトラスロード要求番号

	void Start() {

	}
	/// <summary>
	/// 終了
	/// </summary>
	void OnDestroy() {
		ReleaseIconResource() ;
	}

	// アイコンのリソースを解放
	private void ReleaseIconResource() {

		// Releases the held resource and clears the texture, so the icon holds only one resource
		// at a time.
		if (m_IconResource != null) {
			m_IconResource.Release();
			m_IconResource = null;
		}

		if( m_IconTexture != null) {
			m_IconTexture.mainTexture = null ;
		}
	}
	/// <summary>
	/// Texture取得
	/// </summary>
	public void SetIconTexture(int presentCd, uint mstId, string spriteName, int ex = 0) {
		if (m_IconTexture == null) {
			return;
		}

		// リクエスト
		List<ResourceRequestData> requests = new List<ResourceRequestData>();

		// ユニットのリソースリクエストを行う
		ResourceDetail.SetResourceRequest(ref requests, presentCd, mstId, spriteName, ex);

		// 同期ロードを行う
		ResourceDetail.Load(requests, Loadcallback2DTexture);
	}
	/// <summary>
	/// Unity2D画像のCallback
	/// </summary>
	/// <param name="objs">リソースオブジェクトのリスト</param>
	void Loadcallback2DTexture(List<ResourceObj> objs) {
		// リソースクラスを取得し解放する
		ResourceObj resource = objs[0];
		// On error the new resource is released and the current texture stays.
		if (resource.IsError()) {
			resource.Release();
			return;
		}

		// The previous resource is released only after the new one has loaded without error.
		ReleaseIconResource();

		m_IconResource = resource ;
		m_IconTexture.mainTexture = (Texture2D)m_IconResource.GetRes(0) ;
	}

	/// <summary>
	/// スプライトセット
	/// </summary>
	/// <param name="presentCd">Present_type CD</param>
	/// <param name="resourceId">Resource ID</param>
	public void SetIconSprite(int presentCd, uint resourceId, string atlasName, string spriteName, int shotType = 0, int rarity = 0) {

		// The flag and the serial change before the null check, so even a call with no sprite
		// widget invalidates a pending load.
		m_isAtlasLoadComp = false ;
		m_LoadSerial++ ;
		if (m_IconSprite == null) {
			m_isAtlasLoadComp = true ;
			return ;
		}

		// デフォルトの情報を取っておく
		if( m_AtlasDfeault == null ) {
			// The widget's original atlas and sprite are captured once, on the first call, so
			// SetDefault can restore them.
			m_AtlasDfeault = m_IconSprite.atlas ;
			m_SpriteNameDefault = m_IconSprite.spriteName ;
		}
		m_ShotType = shotType ;
		m_Rarity = rarity ;
		m_SpriteName = spriteName ;	// スプライト名は先に入れておく
		// presentCd 16 marks a core icon, which SetIconAtlas draws with a frame behind the sprite.
		m_isCore = ( presentCd == 16 ) ;
		// The coroutine runs on the MenuManager, so it keeps running after this object is
		// destroyed. The check after loading covers that case.
		SingletonMonoBehaviour<MenuManager>.Instance.StartCoroutine( OnLoadCompleate(presentCd, resourceId, atlasName) );
	}

	///<summary>
	///アトラスのロードが終了するまで待つ
	///</summary>
	private System.Collections.IEnumerator OnLoadCompleate(int presentCd, uint resourceId, string atlasName) {

		// この要求の番号
		int serial = m_LoadSerial ;

		// リクエスト
		List<ResourceRequestData> requests = new List<ResourceRequestData>();

		ResourceAtlas.SetResourceRequest(ref requests, presentCd, resourceId, atlasName);

		// キー保存
		ulong uKey = requests[0].m_uKey ;

		// 同期ロードを行う
		ResourceAtlas.Request(requests);

		// アトラスの読み込みが終了するまで
		while (!ResourceAtlas.IsLoadCompleate(uKey) ) {
			yield return null;
		}

		// 破棄済み、または新しい要求がある場合は何もしない
		if( this == null || serial != m_LoadSerial ) {
			// Unity's overloaded equality makes this null once the object is destroyed. A stale
			// request leaves m_isAtlasLoadComp false until the latest request finishes.
			yield break ;
		}

		// アトラスの描画
		SetIconAtlas( ResourceAtlas.GetAtlas(uKey) ) ;

		// 読み込み終了フラグを立てる
		m_isAtlasLoadComp = true ;
	}

	/// <summary>
	/// アイコンのアトラスをセット
	/// </summary>
	protected virtual void SetIconAtlas( UIAtlas atlas ) {
		// スプライトセット
		m_IconSprite.enabled = true;
		m_IconSprite.atlas = atlas ;
		// The sprite name stored by SetIconSprite is applied only now, when the atlas is present.
		m_IconSprite.spriteName = m_SpriteName;

		// ショットタイプと、レアリティでのフレームは UnitAllListManagerでのみ使用する
		if (m_IconFrame != null) {
			if (m_ShotType != 0 && m_Rarity != 0) {
				m_IconFrame.enabled = true;
				// For example, shot type 2 and rarity 3 fill the "Format_UnitFrame" text with 2
				// and 3 to name the frame sprite.
				m_IconFrame.spriteName = string.Format(TextGetter.Get("Format_UnitFrame"), m_ShotType, m_Rarity);

			// コアのみこの処理を通る
			} else if( m_isCore == true ) {
				m_IconFrame.enabled = true;
				// ChangeCoreFrame chose the frame sprite earlier. Here the frame is only enabled
				// and given a depth one below the sprite.
				m_IconFrame.depth = m_IconSprite.depth - 1 ;	// 枠は一つ手前にしておく

			// 枠無し
			} else {
				m_IconFrame.enabled = false;
			}
		}
	}

	/// <summary>
	/// 報酬IDからスプライトセットをとりあえず作っておく
	/// </summary>
	/// <param name="presentCd"></param>
	/// <param name="mst_id"></param>
	/// <param name="slot_cd">slot_cd</param>
	/// <returns>常にfalse</returns>
	public bool SetIconSprite( int presentCd, long mst_id, int slot_cd=0 )
	{
		BaseItem ms = null ;
		
		// 水着衣装
		if (presentCd == 13) {
			// presentCd 13 is built directly; other codes are looked up from the player data.
			ms = new PresentItemEtc(presentCd, mst_id);
		} else {
			ms = SingletonMonoBehaviour<PlayerManager>.Instance.GetItemToPresent(presentCd,mst_id) ;
		}
		
		if( ms != null ) {
			int shotType = 0 ;
			int rarity = 0 ;

			if( ms is MasterUnit.MasterUnitData ) {
				shotType = ( ms as MasterUnit.MasterUnitData ).unit_shot_type_cd ;
				rarity = ( ms as MasterUnit.MasterUnitData ).rarity  ;
			}

			if( ms is MasterCore.Data ) {
				MasterCore.Data c = ms as MasterCore.Data ;
				// Core icons pass no shot type or rarity, so SetIconAtlas takes its core branch,
				// and ChangeCoreFrame picks the frame sprite.
				SetIconSprite( presentCd, (uint)ms.resource_id, ms.atlas_name, c.GetSpriteName(slot_cd), 0, 0 );
				// コア用のフレーム貼り
				ChangeCoreFrame( slot_cd, ms.rarity );
			} else {
				SetIconSprite( presentCd, (uint)ms.resource_id, ms.atlas_name, ms.sprite_name, shotType, rarity );
			}

			return false ;
		}
		return false ;
	}

	/// <summary>
	/// null画像セット
	/// </summary>
	public void SetNull() {
		// キャラ、核、アイテムの共通画像
		if (m_IconFrame != null) {
			m_IconFrame.enabled = false;
		}
	}
	
	/// <summary>
	/// デフォルトの画像をセットする
	/// </summary>
	public void SetDefault() {

		// Restores only if an earlier SetIconSprite call captured the defaults.
		if( m_AtlasDfeault != null && !string.IsNullOrEmpty(m_SpriteNameDefault) ) {
			m_IconSprite.atlas = m_AtlasDfeault ;
			m_IconSprite.spriteName = m_SpriteNameDefault ;
		}

		// キャラ、核、アイテムの共通画像
		if (m_IconFrame != null) {
			m_IconFrame.enabled = false;
		}
	}

	/// <summary>
	/// イメージ色を変更する
	/// </summary>
	public void SetColor(Color32 color) {

		// テクスチャを使用する場合は
		if( m_IconTexture != null ) {
			m_IconTexture.color = color;
		}

		// スプライト使用の場合
		if( m_IconSprite != null ) {
			m_IconSprite.color = color;
		}

		// アイコンのフレーム
		if( m_IconFrame != null ) {
			m_IconFrame.color = color ;
		}
	}

	/// <summary>
	/// コアの後ろのフレームのDepthを返す
	/// </summary>
	public int GetDepthIconFrame() {
		return m_IconFrame != null ? m_IconFrame.depth : 0 ;
	}
	/// <summary>
	/// 横幅取得
	/// </summary>
	public int GetIconWidth() {
		// Needs m_IconSprite to be assigned, unlike GetDepthIconFrame.
		return m_IconSprite.width ;
	}
	/// <summary>
	/// 縦幅取得
	/// </summary>
	public int GetIconHeight() {
		return m_IconSprite.height ;
	}
	
	/// <summary>
	/// コアの画像のフレームを貼り替える
	/// </summary>
	public void ChangeCoreFrame( int slotId, int rare ) {
		
		// アトラスをセットし直す
		if( m_IconFrame != null ) {
			m_IconFrame.atlas = SingletonMonoBehaviour<MenuManager>.Instance.GetCommonAtlas();
		}
		
		// The name is built from a rarity part and a slot part. For example, rarity 4 in slot 2
		// gives "corebase_sr_ls", and unknown values fall back to "n_" and "no".
		string spriteName = "corebase_"; 
		
		switch( rare ) {
		case 1:
			spriteName +="n_";
			break;
		case 2:
			spriteName +="hn_";
			break;
		case 3:
			spriteName +="r_";
			break;
		case 4:
			spriteName +="sr_";
			break;
		case 5:
			spriteName += "ur_" ;
			break;

		// レア度が設定されていない場合
		default:
			spriteName +="n_";
			break;
		}
		
		// スロットID
		switch( slotId ) {
		case 2:
			spriteName +="ls";
			break;
		case 1:
			spriteName +="ab";
			break;
		case 3:
			spriteName +="no";
			break;
		case 0:	// スロットなしはノーマル
			spriteName +="no";
			break;
		default:
			spriteName +="no";
			break;
		}
		
		if( m_IconFrame != null ) {
			m_IconFrame.spriteName = spriteName;
		}
	}

	/// <summary>
	/// アトラスのロード情報完了しているか調べる
	/// </summary>
	public bool isAtlasLoadComplete() {
		return m_isAtlasLoadComp ;
	}
}
