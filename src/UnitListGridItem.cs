/*
 * Drives one cell of a scrolling unit list: Init takes a UserUnitListData (or null to reset the
 * cell), fills the level and status labels, shows party, corps, corps-preset and favorite badges,
 * and hands the unit's master art to LoadIcon. Badge visibility is recomputed from PlayerManager
 * data each time a SetActiveItem method runs, so callers see current membership rather than what
 * Init saw. Arcana, arcana-equipment and slayer-type icons are optional child objects that callers
 * attach and detach; their Update methods show or hide them from m_param and from the preset
 * number last given to AttachArceIcon. When m_scrollView is set, OnUpdate keeps the BoxCollider on
 * only while the icon is visible in it.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// ユニットリスト用グリッドアイテムのベースクラス.
/// </summary>
public class UnitListGridItem : BaseGridItem {
	private const float RARITY_MOVING_SIZE = 8.5f;	// アイコン文へずらす大きさ.
	private const float CONST_SELECTED_ICON_POS = -14f;

	[SerializeField]
	protected LoadIcon m_LoadIcon = null;

	/// <summary>ロードせずにフレームだけ作りたい場合に使う </summary>
	protected LoadIcon LoadIcon {
		get { return m_LoadIcon; }
		set { m_LoadIcon = value; }
	}

	/// <summary>
	/// Limits taps to visible cells: each call enables the collider when m_scrollView reports
	/// m_icon visible and disables it otherwise; with no m_scrollView the collider is left as it
	/// is.
	/// </summary>
	protected override void OnUpdate() {

		// 画面内に存在する間は当て判定ON.
		if (m_scrollView != null) {
			SetColliderEnabled(m_scrollView.IsVisible(m_icon));
		}
	}

	/// <summary>
	/// アイコンの有効状態を切り替え.
	/// </summary>
	/// <param name="flg">If set to <c>true</c> flg.</param>
	public override void SetEnableIcon(bool flg) {

		// The one-argument form ties both states together: true gives a white icon and a live
		// collider, false a grey (0.5, 0.5, 0.5) tint and no collider.
		SetEnableIcon(flg, flg);
	}

	/// <summary>
	/// アイコン有効状態と、当たり判定有効状態を指定可能.
	/// </summary>
	/// <param name="icon_enable">If set to <c>true</c> icon enable.</param>
	/// <param name="collider_enable">If set to <c>true</c> icon enable.</param>
	public void SetEnableIcon(bool icon_enable, bool collider_enable) {

		m_icon.color = icon_enable ? Color.white : new Color(0.5f, 0.5f, 0.5f);
		SetColliderEnabled(collider_enable);
	}

	/// <summary>
	/// Cached on the first SetColliderEnabled call; GetComponent runs only while this is still
	/// null.
	/// </summary>
	private BoxCollider m_BoxCollider;

	protected void SetColliderEnabled(bool isEnabled) {
		if (m_BoxCollider == null) {
			m_BoxCollider = GetComponent<BoxCollider>();
		}
		// Requires a BoxCollider on the same GameObject, since the cached lookup is used without a
		// check.
		m_BoxCollider.enabled = isEnabled;
	}

	public int m_index;
	public int m_user_unit_id;
	public UserUnitListData m_param;
	public UIPanel m_scrollView = null;
	/// <summary>
	/// Set by Init once real data is present; a LoadTexture coroutine started from OnEnable waits
	/// on it before building the texture.
	/// </summary>
	private bool isInit = false;
	/// <summary>
	/// Set after SetTexture has run once; later OnEnable calls then skip the texture reload.
	/// </summary>
	private bool isInitFinished = false;
    /// <summary>
    /// -1 means no preset, so Init and AttachArceIcon use UpdateArceIcon; any other value goes to
    /// UpdateArceIconPreset. Only AttachArceIcon changes it.
    /// </summary>
    private int m_nPresetNo = -1;
	private bool isParty = false;
	private bool isCorps = false;
	private bool isCorpsPreset = false;
	/// <summary>
	/// Copied from m_param.Favorite in Init; unlike the party and corps flags it is not recomputed
	/// by its SetActiveItem method.
	/// </summary>
	private bool isFavorite = false;
	private string sortId = null;

	#region アルカナ・アルカナ装備連動

	/// <summary>索引の文字設定用</summary>
	private UISprite m_sprArcanaSettingText;
	/// <summary>アルカナアイコン</summary>
	private ArcanaIcon m_ArcanaIcon;
	/// <summary>アルカナ装備連動アイコン</summary>
	private GameObject m_ArceIcon;

	#endregion


	#region スレイヤータイプ
	private SlayerTypeIcon m_slayerTypeIcon;
	#endregion


	/// <summary>デフォルトのアトラス(共用日がくるのが嫌だったので保存)</summary>
	public UIAtlas m_atlas = null;
	/// <summary>デフォルトのスプライト(共用日がくるのが嫌だったので保存)</summary>
	protected string m_spritename = null;


	public override void Init(int index, object param, bool reinit = false) {

		// The icon's starting atlas and sprite are recorded once, on the first call, so
		// InitDefault can restore them when the cell later receives null data.
		if (m_atlas == null) {  // ちょっといいやり方思いつかない...
			m_atlas = m_icon.atlas;
			m_spritename = m_icon.spriteName;
		}

		if(param == null){
			InitDefault();
			return;
		}
		// A param of any other type makes this cast throw InvalidCastException.
		m_param = (UserUnitListData)param;
		m_user_unit_id = m_param.UserUnitId;
		m_index = index;
		if (m_level != null) { m_level.text = string.Format(TextGetter.Get("Format_Level"), m_param.GetLevelString()); }
		if (m_updateLabel != null){
			// Five lines in fixed order: level with its limit-over text in green, then HP, Atk,
			// Def and Cure, each read with eCoreSelect.both. SetIconParamArray can later replace
			// this set by sort key.
			ArrayList buf = new ArrayList();
			buf.Add(TextGetter.Get("Unit_UpdateLabelTag_Level")	+ OokamiUtil.GetLimitOverText( m_param.LimitLevel, m_param.Level, UtilColor.Green) );
			buf.Add(TextGetter.Get("Unit_UpdateLabelTag_HP")	+ m_param.DisplayStatusString(OokamiConst.eStatusType.Hp,  UserUnitListData.eCoreSelect.both) );
			buf.Add(TextGetter.Get("Unit_UpdateLabelTag_Atk")	+ m_param.DisplayStatusString(OokamiConst.eStatusType.Atk, UserUnitListData.eCoreSelect.both) );
			buf.Add(TextGetter.Get("Unit_UpdateLabelTag_Def")	+ m_param.DisplayStatusString(OokamiConst.eStatusType.Def, UserUnitListData.eCoreSelect.both) );
			buf.Add(TextGetter.Get("Unit_UpdateLabelTag_Cure")	+ m_param.DisplayStatusString(OokamiConst.eStatusType.Cure, UserUnitListData.eCoreSelect.both));			// 快復.
            SetUpdateLabelText(buf);
		}

		// Both are integer flags: any nonzero Favorite counts, but only a NewFlg of exactly 1
		// marks the item new.
		isFavorite = (m_param.Favorite == 0) ? false : true;
		isParty = m_param.isParty;

		// Setting isInit releases any LoadTexture coroutine waiting since OnEnable; Init itself
		// also calls SetTexture directly below.
		isInit = true;
		m_isNew = (m_param.NewFlg == 1) ? true : false;
		SetNew();

		// 画像系初期化.
		SetTexture();
		// I/Oされるとコライダーが切れるため、再設定.
		SetColliderEnabled(true);

        UpdateArcanaIcon();

		// The equipment icon follows the preset number stored by the last AttachArceIcon, with -1
		// meaning the live corps setting.
		if (m_nPresetNo == -1) {
            UpdateArceIcon();
        } else {
            UpdateArceIconPreset(m_nPresetNo);
        }
    }

	/// <summary>スレイヤーアイコンの更新</summary>
	public void SlayerFireTypeIconUpdate() {

		// Switches the cell to its sprite-based badge set: each UpdateIconSprite gets a two-entry
		// name list, and the SetActiveItem calls below then show those sprites. Without m_param
		// nothing changes.
		if(m_param == null) {
			return;
		}

		// タイプ
		if(m_type != null) {
			ArrayList param = new ArrayList();
			// Fire code 3, for example, gives the name unit_icon_attacktype03.
			param.Add("unit_icon_attacktype0" + m_param.MasterData.unit_shot_fire_cd.ToString());
			param.Add("hogehoge");
			SetUpdateSpriteText(param);
		}

		// 編成済み
		if(m_partySprite != null) {
			ArrayList paramParty = new ArrayList();
			paramParty.Add("hogehoge");
			paramParty.Add("unit_icon_party02");
			m_partySprite.SetSpriteNames(paramParty);
		}

		// 小隊編成済み
		if(m_corpsSprite != null) {
			ArrayList paramCorps = new ArrayList();
			paramCorps.Add("hogehoge");
			paramCorps.Add("unit_icon_party03");
			m_corpsSprite.SetSpriteNames(paramCorps);
		}

		// 小隊(事前予約)編成済み
		if(m_corpsPresetSprite != null) {
			ArrayList paramCorpsPreset = new ArrayList();
			paramCorpsPreset.Add("hogehoge");
			paramCorpsPreset.Add("unit_icon_party04");
			m_corpsPresetSprite.SetSpriteNames(paramCorpsPreset);
		}

		// お気に入り
		if(m_favoriteSprite != null) {
			ArrayList paramFavorite = new ArrayList();
			paramFavorite.Add("hogehoge");
			paramFavorite.Add("unit_icon_favorite01");
			m_favoriteSprite.SetSpriteNames(paramFavorite);
		}

		// 初期状態に重ねて表示を防ぐ
		SetActiveItemParty(true,true);
		SetActiveItemCorps(true,true);
		SetActiveItemCorpsPreset(true,true);
		SetActiveItemFavorite(true,true);
		SetActiveItemType(true);
	}
	

	public override void InitDefault() {

		// On a cell that has not yet stored its default art, this first call only records the
		// atlas and sprite and returns without the rest of the reset.
		if (m_atlas == null) {
			m_atlas = m_icon.atlas;
			m_spritename = m_icon.spriteName;
			return;
		}

		// Clears the loaded unit art, then puts back the atlas and sprite captured on the first
		// Init or InitDefault.
		m_LoadIcon.SetNull();
		// デフォルトのテクスチャに戻す.
		m_icon.atlas		= m_atlas;
		m_icon.spriteName	= m_spritename;

		// 非アクティブにしていき.
		SetActiveItems(false);
		SetColliderEnabled(false);

		// With m_param cleared, later badge refreshes treat the cell as empty: no party, corps or
		// preset.
		m_param				= null;
	}

	public override void OnLongTapItem(){
		// SE再生.
		if (longTapFunc != null) {
			// The tap sound plays only when a long-tap handler is registered; the handler receives
			// this item.
			OokamiSoundManager.PlaySeTap();
			longTapFunc(this); 
		}
	}

	public override void OnTapItem(){
		// SE再生.
		if (tapFunc != null) {
			// The tap sound plays only when a tap handler is registered; the handler receives this
			// item.
			OokamiSoundManager.PlaySeTap();
			tapFunc(this); 
		}
	}

	// 画像初期設定(テクスチャがまだない状態でボタンが押された場合用対策だったのに、画像が再読み込みに...最適化場所なんか他にないかな...).
	void OnEnable() {

		// Once SetTexture has run, re-enabling the cell skips both the texture reload and the
		// collider update.
		if (isInitFinished) return;
		// The coroutine waits for Init if data has not arrived yet.
		StartCoroutine(LoadTexture());
		OnUpdate();	// カスタムスクロールがかかっている場合テクスチャが無い場合があるため、ここで明示的に強制更新.
	}

	// 画像初期設定.
	public IEnumerator LoadTexture(bool force = false) {

		while(!isInit && !force) yield return null;

		// Polls once per frame until Init sets isInit; force skips the wait, so m_param must
		// already be set.
		SetTexture();
	}

	// 画像初期設定.
	void SetTexture() {

		// Badges are switched on before LoadIcon receives the unit's resource id, atlas, sprite,
		// shot type and rarity from the master entry; m_param must be non-null here.
		SetActiveItems(true);

		MasterUnit.MasterUnitData unit = m_param.MasterData;
		m_LoadIcon.SetIconSprite(1, (uint)unit.resource_id, unit.atlas_name, unit.sprite_name, unit.unit_shot_type_cd, unit.rarity);

		isInitFinished = true;
	}

	public void SetActiveItems(bool flg){

		SetActiveItemLevel(flg);
		SetActiveItemParty(flg);
		SetActiveItemCorps(flg);
		SetActiveItemCorpsPreset(flg);
		SetActiveItemFavorite(flg);
		// The type sprite stays hidden whatever flg is; in this class only
		// SlayerFireTypeIconUpdate passes true to SetActiveItemType.
		SetActiveItemType(false);
		SetActiveItemSlayerIcon(flg);
	}

	public void SetActiveItemLevel(bool flg){
		if (m_level != null) { m_level.gameObject.SetActive(flg); }
	}

	public void SetActiveItemParty(bool flg, bool icons_flash = false){
		// Membership is asked from PlayerManager on every call rather than taken from the isParty
		// value set in Init; a null m_param counts as not in a party.
		isParty = (m_param == null) ? false : SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().IsParty(m_param.UserUnitId, false, false);
		// icons_flash picks which badge form is visible: false shows m_party and hides
		// m_partySprite, true does the reverse; either way the visible one needs both flg and
		// membership to be true.
		if (!icons_flash) {
			if (m_party != null) {
				m_party.gameObject.SetActive((flg == false) ? false : isParty);
			}
			if (m_partySprite != null) {
				m_partySprite.gameObject.SetActive(false);
			}
		} else {
			if (m_party != null) {
				m_party.gameObject.SetActive(false);
			}
			if (m_partySprite != null) {
				m_partySprite.gameObject.SetActive((flg == false) ? false : isParty);
			}
		}
	}

	public void SetActiveItemCorps(bool flg, bool icons_flash = false){
		// Corps membership is a Contains check on the player's CorpsIdList, made on every call.
		isCorps = (m_param == null) ? false : SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().CorpsIdList.Contains(m_param.UserUnitId);
		if (!icons_flash) {
			if (m_corps != null) {
				m_corps.gameObject.SetActive((flg == false) ? false : isCorps);
			}
			if (m_corpsSprite != null) {
				m_corpsSprite.gameObject.SetActive(false);
			}
		} else {
			if (m_corps != null) {
				m_corps.gameObject.SetActive(false);
			}
			if (m_corpsSprite != null) {
				m_corpsSprite.gameObject.SetActive((flg == false) ? false : isCorps);
			}
		}
	}
	public void SetActiveItemCorpsPreset(bool flg, bool icons_flash = false){
		isCorpsPreset = (m_param == null) ? false :
			SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().CorpsPresetIdList.Contains(m_param.UserUnitId);

		if (!icons_flash) {
			if (m_corpsPreset != null) {
				// The preset badge is suppressed while isCorps is true, so a unit in both lists
				// shows only the corps badge. This reads isCorps as the last SetActiveItemCorps
				// call left it, so that call must come first, as it does in SetActiveItems and
				// SlayerFireTypeIconUpdate.
				m_corpsPreset.gameObject.SetActive((flg == false) ? false :
					(isCorps) ? false : isCorpsPreset);
			}
			if (m_corpsPresetSprite != null) {
				m_corpsPresetSprite.gameObject.SetActive(false);
			}
		} else {
			if (m_corpsPreset != null) {
				m_corpsPreset.gameObject.SetActive(false);
			}
			if (m_corpsPresetSprite != null) {
				m_corpsPresetSprite.gameObject.SetActive((flg == false) ? false :
					(isCorps) ? false : isCorpsPreset);
			}
		}
	}

	public void SetActiveItemFavorite(bool flg, bool icons_flash = false){
		if (!icons_flash) {
			if (m_favorite != null) {
				// Uses isFavorite as Init set it instead of querying PlayerManager.
				m_favorite.gameObject.SetActive((flg == false) ? false : isFavorite);
			}
			if (m_favoriteSprite != null) {
				m_favoriteSprite.gameObject.SetActive(false);
			}
		} else {
			if (m_favorite != null) {
				m_favorite.gameObject.SetActive(false);
			}
			if (m_favoriteSprite != null) {
				m_favoriteSprite.gameObject.SetActive((flg == false) ? false : isFavorite);
			}
		}
	}

	public void SetActiveItemSlayerIcon(bool activeFlg) {
		if (m_slayerType != null) {
			m_slayerType.SetActive(activeFlg);
			if (activeFlg) {
				UISprite mSlayerType = m_slayerType.GetComponent<UISprite>();
				if (mSlayerType != null && m_param != null) {
					// The fire code is padded to two digits: code 3 gives unit_icon_attacktype03,
					// code 12 gives unit_icon_attacktype12. Without a UISprite or m_param, the
					// object is still shown with its previous sprite.
					mSlayerType.spriteName = "unit_icon_attacktype" + m_param.MasterData.unit_shot_fire_cd.ToString("00");
				}
			}
		}
	}

	public void SetActiveItemType(bool flg){
		if (m_type != null) { m_type.gameObject.SetActive(flg); }
	}

	public override void SetExParameter(int num, object data) {
		// The level label comes straight from num, and m_param is replaced by a soft cast, so data
		// of another type leaves m_param null.
		OokamiUtil.SetLabelS(m_level, string.Format(TextGetter.Get("Format_Level"), num));
		m_param = data as UserUnitListData;
		base.SetExParameter(num, data);
	}

	public override object GetParameter() {
		return m_param;
	}

	public void SetUpdateLabelText(ArrayList texts) {
		if (m_updateLabel != null) { m_updateLabel.SetText(texts); }
	}

	public void SetUpdateSpriteText(ArrayList texts) {
		if (m_type != null) { m_type.SetSpriteNames(texts); }
	}

	public virtual void OnDragDropStart(){
	}

	public virtual void OnDragDropRelease(GameObject surface){
	}

	public override LoadIcon GetLoadIcon() {
		return m_LoadIcon;
	}

	public void SetIconParamArray(int sortNum){
		// The label content follows the sort key. A known key gives one line for that stat, and
		// any other key gives the same five lines Init builds.
		if (m_updateLabel != null && m_param != null) {
			ArrayList buf = new ArrayList();
			switch((MyUserData.eUnitSortIndex)sortNum)
			{
			case MyUserData.eUnitSortIndex.Rarity:
				buf.Add(GetRarityText());
				break;
			case MyUserData.eUnitSortIndex.Breed:
				// The breed master entry is keyed by the string form of BreedType.
				MasterBreed.MasterBreedData breed = MasterBreed.Get(m_param.BreedType.ToString());
				buf.Add(breed.breed_name_halfwidth);
				break;
			case MyUserData.eUnitSortIndex.Bullet:
				// The localized key is ShotTypeHalf_ followed by the shot type code.
				buf.Add(TextGetter.Get("ShotTypeHalf_" + m_param.MasterData.unit_shot_type_cd));
				break;
			case MyUserData.eUnitSortIndex.Level:
				buf.Add(TextGetter.Get("Unit_UpdateLabelTag_Level")	+ OokamiUtil.GetLimitOverText( m_param.LimitLevel, m_param.Level, UtilColor.Green));
				break;
			case MyUserData.eUnitSortIndex.Cost:
				buf.Add(TextGetter.Get("Unit_UpdateLabelTag_Cost")	+ m_param.Cost);
				break;
			case MyUserData.eUnitSortIndex.Hp:
				buf.Add(TextGetter.Get("Unit_UpdateLabelTag_HP")	+ m_param.DisplayStatusString(OokamiConst.eStatusType.Hp , UserUnitListData.eCoreSelect.both) );
				break;
			case MyUserData.eUnitSortIndex.Atk:
				buf.Add(TextGetter.Get("Unit_UpdateLabelTag_Atk")	+ m_param.DisplayStatusString(OokamiConst.eStatusType.Atk, UserUnitListData.eCoreSelect.both) );
				break;
			case MyUserData.eUnitSortIndex.Def:
				buf.Add(TextGetter.Get("Unit_UpdateLabelTag_Def")	+ m_param.DisplayStatusString(OokamiConst.eStatusType.Def, UserUnitListData.eCoreSelect.both) );
				break;
			case MyUserData.eUnitSortIndex.Cure:
				buf.Add(TextGetter.Get("Unit_UpdateLabelTag_Cure")	+ m_param.DisplayStatusString(OokamiConst.eStatusType.Cure, UserUnitListData.eCoreSelect.both) );
				break;
			default:
				buf.Add(TextGetter.Get("Unit_UpdateLabelTag_Level")			+ OokamiUtil.GetLimitOverText(m_param.LimitLevel, m_param.Level, UtilColor.Green));
				buf.Add(TextGetter.Get("Unit_UpdateLabelTag_HP")			+ m_param.DisplayStatusString(OokamiConst.eStatusType.Hp,  UserUnitListData.eCoreSelect.both) );
				buf.Add(TextGetter.Get("Unit_UpdateLabelTag_Atk")			+ m_param.DisplayStatusString(OokamiConst.eStatusType.Atk, UserUnitListData.eCoreSelect.both) );
				buf.Add(TextGetter.Get("Unit_UpdateLabelTag_Def")			+ m_param.DisplayStatusString(OokamiConst.eStatusType.Def, UserUnitListData.eCoreSelect.both) );
				buf.Add(TextGetter.Get("Unit_UpdateLabelTag_Cure")			+ m_param.DisplayStatusString(OokamiConst.eStatusType.Cure, UserUnitListData.eCoreSelect.both));
				break;
			}
			// The level line is appended unless an identical string is already present, so every
			// result contains it. For example, Hp sort gives HP then Level, and Level sort gives
			// just Level.
			if (buf.Contains(TextGetter.Get("Unit_UpdateLabelTag_Level") + OokamiUtil.GetLimitOverText(m_param.LimitLevel, m_param.Level, UtilColor.Green)) == false)
			{
				buf.Add(TextGetter.Get("Unit_UpdateLabelTag_Level") + OokamiUtil.GetLimitOverText(m_param.LimitLevel, m_param.Level, UtilColor.Green));
			}
			SetUpdateLabelText(buf);
		}
	}


	public string GetRarityText(){
		// A colour tag prefix is followed by one star per rarity point, so rarity 3 gives the tag
		// then ★★★, and rarity 0 or below gives the tag alone.
		string buf = "[FFD700]";
		for (int i = 0; i < m_param.Rarity; ++i) {
			buf += "★";
		}
		return buf;
	}

	#region アルカナ装備連動

	/// <summary>アルカナアイコンの更新</summary>
	protected void UpdateArcanaIcon() {
		if (m_ArcanaIcon == null) {
			return;
		}

		// Both arcana parts are hidden first, so a null param or an unknown arcana id leaves them
		// off. AttachArcanaIcon creates the setting-text sprite whenever it sets m_ArcanaIcon, so
		// both exist together here.
		m_ArcanaIcon.gameObject.SetActive(false);
		m_sprArcanaSettingText.gameObject.SetActive(false);

		if (m_param == null) {
			return;
		}

		MasterArcana.Data ArcanaData = MasterArcana.Get(m_param.MstArcanaId.ToString());
		if (ArcanaData == null) {
			return;
		}

		m_ArcanaIcon.gameObject.SetActive(true);
		m_ArcanaIcon.OnSetup(ArcanaData, ArcanaIcon.eLayout.Bit_None);
		// The setting text is keyed by m_user_unit_id, which Init copies from m_param.
		m_sprArcanaSettingText.gameObject.SetActive(SingletonMonoBehaviour<PlayerManager>.Instance.IsArcanaSetting(m_user_unit_id));
	}

	/// <summary>アルカナ装備連動アイコンの更新</summary>
	public void UpdateArceIcon() {
		if (m_ArceIcon == null) {
			return;
		}

		m_ArceIcon.gameObject.SetActive(false);
		int corps_no = 0;
		int corps_pos = 0;
		// The icon shows only if GuildDataManager finds the unit in a corps and PlayerManager
		// reports the equipment setting for it; the corps number and position it returns are not
		// used here.
		bool exists = GuildDataManager.SearchUserUnitCorps(ref corps_no, ref corps_pos, m_user_unit_id);

		if (exists == false) {
			return;
		}

		m_ArceIcon.gameObject.SetActive(SingletonMonoBehaviour<PlayerManager>.Instance.IsArceSetting(m_user_unit_id));
	}

	/// <summary>アルカナ連動物語設定アイコンの更新</summary>
	public void UpdateArcanaSettingText(int preset_no) {
		if (m_sprArcanaSettingText == null) {
			return;
		}

		m_sprArcanaSettingText.gameObject.SetActive(false);
		// The result depends only on the preset number and the unit id, not on corps membership.
		m_sprArcanaSettingText.gameObject.SetActive(SingletonMonoBehaviour<PlayerManager>.Instance.IsArcanaPresetSetting(preset_no, m_user_unit_id));
	}

	/// <summary>アルカナ装備連動アイコンの更新</summary>
	public void UpdateArceIconPreset(int preset_no) {
		if (m_ArceIcon == null) {
			return;
		}

		m_ArceIcon.gameObject.SetActive(false);
		m_ArceIcon.gameObject.SetActive(SingletonMonoBehaviour<PlayerManager>.Instance.IsArcePresetSetting(preset_no, m_user_unit_id));
	}

	/// <summary>アルカナ装備連動アイコンを装着する</summary>
	public void AttachArceIcon(GameObject prefab, float scale = 1.0f, float scroll_add_min = 0.0f, float scroll_add_max = 0.0f, string change_layer = "", int preset_no = -1) {
		// Any previous equipment icon is destroyed first, so a cell holds at most one instance.
		DetachArceIcon();

		m_ArceIcon = Instantiate(prefab) as GameObject;

		// 親の設定
		m_ArceIcon.transform.SetParent(this.transform);

		// 座標の設定
		m_ArceIcon.transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
		m_ArceIcon.transform.SetScale(scale);

		LayerChanger layer_changer = m_ArceIcon.GetComponent<LayerChanger>();
		// An empty change_layer, which is the default, leaves the prefab's layer as it is.
		if (layer_changer != null && change_layer != string.Empty) {
			layer_changer.ChangeLayer(change_layer);
		}

		ScrollSpriteRenderer scrollsprite_renderer = m_ArceIcon.GetComponent<ScrollSpriteRenderer>();
		if (scrollsprite_renderer != null) {
			scrollsprite_renderer.SetMinAdd(scroll_add_min);
			scrollsprite_renderer.SetMaxAdd(scroll_add_max);
		}

		// The preset number is kept so that a later Init refreshes the icon against the same
		// preset.
		m_nPresetNo = preset_no;
		if (m_nPresetNo == -1) {
			UpdateArceIcon();
        } else {
            UpdateArceIconPreset(m_nPresetNo);
        }
	}

	/// <summary>アルカナ装備連動アイコンはずす</summary>
	public void DetachArceIcon() {
		if (m_ArceIcon != null) {
			Destroy(m_ArceIcon.gameObject);
			m_ArceIcon = null;
		}
	}

	/// <summary>アルカナアイコンを装着する</summary>
	public void AttachArcanaIcon(ArcanaIcon icon, Vector3 offset, float size) {
		// Destroys both the old arcana icon and its setting-text sprite before taking the new one.
		DetachArcanaIcon();

		// アイコンを置き換えるとき枠の変更はしない
		m_ArcanaIcon = icon;
		// A null icon only clears the old parts, and UpdateArcanaIcon then returns at once.
		if (m_ArcanaIcon != null) {
			m_ArcanaIcon.transform.AttachParent(this.gameObject);
			m_ArcanaIcon.transform.SetPos(offset);
			m_ArcanaIcon.transform.SetScale(size);
			m_ArcanaIcon.SetDepth(LoadIcon.GetDepthIconFrame() + 1);

			// アルカナ設定文字
			GameObject obj = new GameObject();
			obj.layer = 8;

			UISprite sp = obj.AddComponent<UISprite>();
			sp.atlas = SingletonMonoBehaviour<MenuManager>.Instance.GetGuildAtlas();
			sp.spriteName = "guild_other_skillsetting01";
			sp.depth = LoadIcon.GetDepthIconFrame() + 1;
			Vector3 pos = new Vector3(0.0f, 40.0f, 0.0f);
			float width = LoadIcon.GetIconWidth() / 96.0f;

			// Icon widths of 96 or more (a ratio of at least 1.0) place the text 10 units right of
			// the arcana icon with a left pivot; narrower icons keep it 40 units above the cell
			// origin.
			if (width >= 1.0f) {
				pos = m_ArcanaIcon.transform.GetPos();
				pos.x += 10.0f;
				sp.pivot = UIWidget.Pivot.Left;
			}

			sp.transform.AttachParent(this.transform, pos);
			sp.MakePixelPerfect();

			m_sprArcanaSettingText = sp;
		}

		UpdateArcanaIcon();
    }

	/// <summary>アルカナアイコンはずす</summary>
	public void DetachArcanaIcon() {
		if (m_ArcanaIcon != null) {
			Destroy(m_ArcanaIcon.gameObject);
			m_ArcanaIcon = null;
		}

		if (m_sprArcanaSettingText != null) {
			Destroy(m_sprArcanaSettingText.gameObject);
			m_sprArcanaSettingText = null;
		}
	}

	/// <summary>アルカナアイコンを持っているかどうか</summary>
	public bool IsAttachArcanaIcon() {
		return (m_ArcanaIcon != null);
	}

	/// <summary>アルカナ装備連動アイコンを持っているかどうか</summary>
	public bool IsAttachArceIcon() {
		return (m_ArceIcon != null);
	}

	/// <summary>アルカナ連動アイコンが有効状態かどうか</summary>
	public bool IsActiveArceIcon() {
		if (m_ArceIcon == null) {
			return false;
		}

		// activeSelf reads the icon's own flag, so it can be true even while the cell itself is
		// hidden.
		return m_ArceIcon.activeSelf;
	}

	#endregion

	#region 小隊プリセットで使う

	/// <summary>最初は非表示に</summary>
	private void InitLblSelected() {
		// The text is filled in while the label is disabled, so enabling it later shows the
		// selected message.
		if (m_lblSelected != null) {
			m_lblSelected.enabled = false;
			m_lblSelected.text = TextGetter.Get("GuildCorpsPreset_Unit_Selected");
		}
	}

	#endregion


	#region スレイヤー

	/// <summary>スレイヤーアイコンを装着する</summary>
	public void AttachSlayerTypeIcon(SlayerTypeIcon icon, Vector3 offset, float size, bool activeFlg) {
		DetachSlayerTypeIcon();

		// アイコンを置き換えるとき枠の変更はしない
		m_slayerTypeIcon = icon;
		// As with the arcana icon, the new slayer icon is parented, positioned, scaled and drawn
		// one depth above the icon frame.
		if (m_slayerTypeIcon != null) {
			m_slayerTypeIcon.transform.AttachParent(this.gameObject);
			m_slayerTypeIcon.transform.SetPos(offset);
			m_slayerTypeIcon.transform.SetScale(size);
			m_slayerTypeIcon.SetDepth(LoadIcon.GetDepthIconFrame() + 1);
		}

		UpdateSlayerTypeIcon(activeFlg);
	}
	/// <summary>スレイヤータイプのアイコンをはずす</summary>
	public void DetachSlayerTypeIcon() {
		if (m_slayerTypeIcon != null) {
			Destroy(m_slayerTypeIcon.gameObject);
			m_slayerTypeIcon = null;
		}
	}
	public void UpdateSlayerTypeIcon(bool activeFlg) {
		if (m_slayerTypeIcon == null) {
			return;
		}

		// Visibility follows activeFlg even without data; the icon is only set up with a fire code
		// when m_param exists.
		m_slayerTypeIcon.gameObject.SetActive(activeFlg);

		if (m_param == null) {
			return;
		}

		m_slayerTypeIcon.OnSetup(m_param.MasterData.unit_shot_fire_cd);
	}

	/// <summary>スレイヤータイプのアイコンを持っているかどうか</summary>
	public bool IsAttachSlayerTypeIcon() {
		return (m_slayerTypeIcon != null);
	}



	#endregion

	#region 小隊の移動で使用
	

	/// <summary>カーソルのラベルを設定</summary>    
	public void SetLblSelected(GuildDataManager.eCorpsType type, bool bCheck = true) {

		string unitStatus;

		// Only Hp, Atk and Def map to a localized type name; any other corps type gives an empty
		// string, which also keeps the selected label at y 0.
		switch (type) {
		case GuildDataManager.eCorpsType.Hp:
			unitStatus = TextGetter.Get("Guild_Name_Hp");
			break;
		case GuildDataManager.eCorpsType.Atk:
			unitStatus = TextGetter.Get("Guild_Name_Atk");
			break;
		case GuildDataManager.eCorpsType.Def:
			unitStatus = TextGetter.Get("Guild_Name_Def");
			break;
		default:
			unitStatus = string.Empty;
			break;
		}

		if (m_lblSelected != null) {
			// The position is reset on every call, so an earlier offset does not remain once the
			// type text becomes empty.
			m_lblSelected.transform.SetPosY(0.0f);
			m_lblSelected.gameObject.SetActive((bCheck) ? true : false);
			m_lblSelected.text = TextGetter.Get("GuildCorpsPreset_Unit_Selected");

			if (m_lblSelectedType != null) {
				// タイプ表記ある場合、選択済みラベルの位置調整
				if (unitStatus != string.Empty) {
					// With a type name present, the selected label moves to y -14
					// (CONST_SELECTED_ICON_POS).
					m_lblSelected.transform.SetPosY(CONST_SELECTED_ICON_POS);
				}
				m_lblSelectedType.gameObject.SetActive((bCheck) ? true : false);
				m_lblSelectedType.text = unitStatus;
			}
		}
	}
	#endregion

	/// <summary>
	/// These are inspector references, and every method that uses them checks for null first, so
	/// any of them may be left unassigned.
	/// </summary>
	[SerializeField]
	private UILabel					m_level					= null;
	[SerializeField]
	private GameObject				m_slayerType			= null;
	[SerializeField]
	private GameObject				m_party					= null;
	[SerializeField]
	private GameObject				m_corps					= null;
	[SerializeField]
	private GameObject				m_corpsPreset			= null;
	[SerializeField]
	private UISprite				m_favorite				= null;
	[SerializeField]
	private UpdateIconSprite		m_type					= null;
	[SerializeField]
	private UpdateIconSprite		m_partySprite			= null;
	[SerializeField]
	private UpdateIconSprite		m_corpsSprite			= null;
	[SerializeField]
	private UpdateIconSprite		m_corpsPresetSprite		= null;
	[SerializeField]
	private UpdateIconSprite		m_favoriteSprite		= null;
	[SerializeField]
	protected UpdateIconLabel		m_updateLabel			= null;

	#region 小隊移動で使われるパラメータへのポインタ

	/// <summary>
	/// These are read only by InitLblSelected and SetLblSelected; SetLblSelected skips the type
	/// label when it is unassigned.
	/// </summary>
	[SerializeField]
	/// <summary>ユニットのタイプ</summary>
	public UILabel m_lblSelectedType;
	[SerializeField]
	/// <summary>そこを選択している旨</summary>
	public UILabel m_lblSelected;

	#endregion
}
