/*
 * Drives a slide-in panel that shows one or two guild battle units and offers an attack, support
 * or block order on them. Show picks the command, enables one order button, fills either the
 * centre layout alone or the left and right layouts, then tweens the root in. Closing tweens the
 * root back and hides it once the tween completes. Each infoLayout turns a GuildBattleUnitInfo
 * into backgrounds, icons, number badge, stats and HP bar. Order buttons send a RunReserveAction
 * message for the target unit, and status buttons hand the chosen layout's unit to the callback
 * given to Show.
 */
using UnityEngine;
using System.Collections;

public class SingleBattleActionPanel : MonoBehaviour {

    // コマンドの種類.
    public enum eActionType : int
    {
        /// <summary>
        /// With None, Show hides the cursor sprite and leaves every order button off. num only
        /// counts the members.
        /// </summary>
        None,       // 何もしない.
        Attack,     // 攻撃.(通常攻撃命令.)
        Help,       // 支援.
        Block,      // 妨害.
        num,        // 総数.
    }

    // レイアウトの種類.
    public enum eLayoutType : int
    {
        /// <summary>
        /// These values double as indices into m_layouts, so that array must hold the Left, Right
        /// and Center layouts at positions 0, 1 and 2.
        /// </summary>
        Left,       // 左側.
        Right,      // 右側.
        Center,     // センター.
        Num,
    }

    /// <summary>
    /// Serializable, so each layout's widgets are wired in the inspector. One instance renders one
    /// unit and keeps it for GetInfo.
    /// </summary>
    [System.Serializable]
    public class infoLayout
    {
        public GameObject rootObject = null;                // ルートオブジェクト.
        public DecorationUI unitIcon = null;                // 兵士アイコン表示.
        public UISprite sprBg = null;                       // 背景.
        public UISprite sprFrameBg = null;                  // 枠装飾.(兵科アイコンの後に表示する.)
        public UISprite sprNo = null;                       // 番号の枠.
        public UILabel lblNo = null;                        // 番号表示.
        public UISprite sprForwardMark = null;              // 前線をイメージする帯マーク.
        public UISprite sprObject = null;                   // 兵科のアイコン.
        public UISprite sprAttribute = null;                // 攻撃属性.
        public UISlider hpBar = null;                       // HPスライダー.
        public UISprite hpBarGage = null;                   // HPバー部分.
        public UILabel lblAtk = null;                       // 攻撃ステ値.
        public UILabel lblAtkPlus = null;                   // 攻撃ステ付与.
        public UILabel lblDef = null;                       // 防御ステ値.
        public UILabel lblDefPlus = null;                   // 防御ステ付与.
        public UILabel lblName = null;                      // ユーザー名.
        public UILabel lblHp = null;                        // Hp現在値/Hp最大値.
        public UISprite sprSkillTargetFrame = null;         // スキル指定アイコンの枠.
        public UISprite sprSkillTargetCorps = null;         // スキル指定アイコン:指定部隊表示部分.
        public UISprite sprSkillTargetFootHold = null;      // スキル指定アイコン:所属拠点表示部分.
        public GameObject m_rootActionPattern = null;       // アクションパターンのルート.
        public UILabel m_lblActionPattern = null;           // アクションパターンの表示.
        /// <summary>
        /// Holds the unit last passed to SetUnit. It is null until then, so GetInfo returns null
        /// for a layout that was never filled.
        /// </summary>
        private GuildBattleUnitInfo m_info = null;

        //===================================================================
        /// <summary>
        /// ユニット情報をセットする.
        /// </summary>
        //===================================================================
        public void SetUnit(GuildBattleUnitInfo info)
        {
            // 情報を保存しておく.
            this.m_info = info;

            // 背景及び枠の色.
            if (info.m_BattleUnit.m_nTeamTypeCd == 3) {
                // 施設分背景.
                sprBg.spriteName = "guildbattle_frame_systemlog01";
                // Team type code 3 uses this fixed background pair without checking which guild
                // owns the unit.
                sprFrameBg.spriteName = "singlebattle_frame_obplate01";
            }
            else {
                // その他.

                // 背景.
                if (info.m_nTrnGuildId == SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId()) {
                    // 自ギルド.
                    sprBg.spriteName = "guildbattle_frame_ownlog02";

                    // 攻撃可能な攻城部隊があるかどうか.
                    if (info.IsCorps() == true && info.IsRegular() == false) {
                        // 攻城部隊.
                        sprFrameBg.spriteName = "singlebattle_frame_ownplate02";
                    }
                    else {
                        // 攻城部隊以外.
                        sprFrameBg.spriteName = "singlebattle_frame_ownplate01";
                    }
                }
                else {
                    // 相手ギルド.
                    sprBg.spriteName = "guildbattle_frame_enemylog02";
                    // Enemy units get the same plate whatever their kind. Only own units single
                    // out a corps that is not regular (IsCorps true, IsRegular false) with the
                    // second plate.
                    sprFrameBg.spriteName = "singlebattle_frame_enemyplate01";
                }
            }

            // 名前.
            lblName.text = info.m_strUserName;

            // ユニットアイコン表示.
            SetUnitIcon(info);

            // 番号表示.
            SetNo(info);

            // 属性.
            SetAttribute(GuildDataManager.GetAttributeSpriteName(info.m_eUnitType));

            // 能力値.
            UpdateStatus(info);

            // HPスライダー.
            UpdateHpBar( (float)info.m_nHp / (float)info.m_nMaxHp );
            // The bar value just set is m_nHp divided by m_nMaxHp in float, so 300 of 1200 HP
            // gives 0.25. The gauge colour is then picked from the unit and the local guild id.
            hpBarGage.color = GuildDataManager.GetGaugeColor(info , SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId() );

            // 兵科アイコン.
            if (info.m_eUnitType != OokamiConst.eUnitType.NotShow && info.m_eMoveUnitType != OokamiConst.eUnitType.NotShow)
            {
                // The attribute icon stays visible only when neither m_eUnitType nor
                // m_eMoveUnitType is NotShow.
                sprAttribute.gameObject.SetActive(true);
            }
            else
            {
                // 兵科非表示対応.
                sprAttribute.gameObject.SetActive(false);
            }

            // 適性デカールの変更.
            unitIcon.Rebuilding();

            // スキル指定アイコン.
            sprSkillTargetCorps.color = SingleBattleActionPanel.GetTargetIconColor(info);
            // Both target marks share the guild colour from GetTargetIconColor; which one is shown
            // is decided below.
            sprSkillTargetFootHold.color = SingleBattleActionPanel.GetTargetIconColor(info);
            // Bit 45 is tested before bit 2, so when both are set the corps mark wins. With
            // neither set, only the frame is hidden, and the two marks keep whatever active state
            // they had.
            if ( Util.IsBit ( info.m_uBitStatus , 45u ) == true ) {
                // 指定部隊に使用.
                sprSkillTargetFrame.gameObject.SetActive(true);
                sprSkillTargetCorps.gameObject.SetActive(true);
                sprSkillTargetFootHold.gameObject.SetActive(false);
            } else if (Util.IsBit(info.m_uBitStatus, 2u)) {
                // 所属拠点に使用.
                sprSkillTargetFrame.gameObject.SetActive(true);
                sprSkillTargetCorps.gameObject.SetActive(false);
                sprSkillTargetFootHold.gameObject.SetActive(true);
            } else {
                // どちらにも使用していない.
                sprSkillTargetFrame.gameObject.SetActive(false);
            }
        }

        // ユニットのアイコンをセットする.
        public void SetUnitIcon(GuildBattleUnitInfo info)
        {
            // There are three cases. Gimmicks try a master-data icon and fall back to the unit's
            // own atlas. Corps show a fixed-size icon with the front line band. Everything else
            // shows only sprObject, mirrored for the other side.
            if (info.IsGimmick()) {
                // 施設.
                bool isSuccessSetResourceGimmickIcon = false;

                // フィールド施設のマスタを取得.
                MasterFrontLineObject.ObjectData objectData = MasterFrontLineObject.Get(info.m_lObjectId.ToString());
                // Any missing link falls through to the tile set display below, because the flag
                // stays false. The links are the object master, the gimmick master, a non-empty
                // common_atlas and a loaded atlas.
                if (objectData != null) {
                    // ギミックのマスタを取得.
                    MasterGimmick.MasterGimmickData gimmickData = MasterGimmick.Get(objectData.mst_fl_gimmick_id.ToString());
                    if (gimmickData != null
                        && !string.IsNullOrEmpty(gimmickData.common_atlas)) {
                        sprForwardMark.gameObject.SetActive(false);
                        unitIcon.keepAspectRatio = UIWidget.AspectRatioSource.Free;

                        // 専用アセットからアトラスを取得.
                        UIAtlas atlas = ResourceAtlas.GetAtlas(ResourceAtlas.GetGimmickResourceKey((uint)gimmickData.common_resource_id, gimmickData.common_atlas));
                        if (atlas != null) {
                            unitIcon.atlas = atlas;
                            unitIcon.spriteName = gimmickData.common_image;

                            // The icon is first sized to its sprite while the aspect is Free. It
                            // is then switched to BasedOnWidth before the width is set, so the
                            // fixed width keeps the sprite's proportions.
                            unitIcon.height = unitIcon.GetAtlasSprite().height;
                            unitIcon.width = unitIcon.GetAtlasSprite().width;

                            sprObject.gameObject.SetActive(false);

                            unitIcon.Rebuilding();
                            unitIcon.gameObject.SetActive(true);
                            unitIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
                            // With the 0.7 scale applied after the branches, this 80 wide icon
                            // shows 56 units wide.
                            unitIcon.width = CONST_SPRITE_GIMMICK_SIZE;

                            isSuccessSetResourceGimmickIcon = true;
                        }
                    }
                }

                if (!isSuccessSetResourceGimmickIcon) {
                    // タイルセットギミックとして表示する.
                    unitIcon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
                    sprForwardMark.gameObject.SetActive(false);
                    unitIcon.atlas = info.m_uiAtlas;
                    unitIcon.spriteName = info.m_strSpriteName;

                    unitIcon.height = unitIcon.GetAtlasSprite().height;
                    unitIcon.width = unitIcon.GetAtlasSprite().width;

                    // The sub sprite appears only when the unit carries m_uiSubAtlas. It is then
                    // sized and width-locked the same way as the main icon.
                    sprObject.gameObject.SetActive(info.m_uiSubAtlas != null);
                    if (info.m_uiSubAtlas != null) {
                        sprObject.atlas = info.m_uiSubAtlas;
                        sprObject.spriteName = info.m_strSubSpriteName;
                        sprObject.height = sprObject.GetAtlasSprite().height;
                        sprObject.width = sprObject.GetAtlasSprite().width;
                    }

                    unitIcon.Rebuilding();
                    unitIcon.gameObject.SetActive(true);
                    unitIcon.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
                    sprObject.keepAspectRatio = UIWidget.AspectRatioSource.BasedOnWidth;
                    unitIcon.width = CONST_SPRITE_GIMMICK_SIZE;
                    sprObject.width = CONST_SPRITE_GIMMICK_SIZE;
                }
            }
            else if (info.IsCorps()) {
                // 攻城戦陣.

                // どちらもアクティブ.
                sprForwardMark.gameObject.SetActive(true);
                sprObject.gameObject.SetActive(false);
                unitIcon.keepAspectRatio = UIWidget.AspectRatioSource.Free;

                // Corps icons use a fixed 70 by 70 size with Free aspect, so any sprite is fitted
                // to a square. After the 0.7 scale, that square is 49 units.
                unitIcon.width = CONST_SPRITE_DEFAULT_SIZE;
                unitIcon.height = CONST_SPRITE_DEFAULT_SIZE;
                unitIcon.atlas = info.m_uiAtlas;
                unitIcon.spriteName = info.m_strSpriteName;

                unitIcon.Rebuilding();
                unitIcon.gameObject.SetActive(true);
            }
            else {
                // 兵科がない.
                sprForwardMark.gameObject.SetActive(false);
                // Units that are neither gimmick nor corps hide unitIcon and the band, and show
                // their sprite on sprObject instead.
                unitIcon.gameObject.SetActive(false);

                unitIcon.keepAspectRatio = UIWidget.AspectRatioSource.Free;
                sprObject.atlas = info.m_uiAtlas;
                sprObject.spriteName = info.m_strSpriteName;
                sprObject.height = sprObject.GetAtlasSprite().height;
                sprObject.width = sprObject.GetAtlasSprite().width;

                // 左側と右側を判定する.
                sprObject.transform.SetRotY(info.m_nTrnGuildId == SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId() ? 0 : 180 );
                // The sprite is turned 180 degrees on Y for units of another guild and left
                // unrotated for the local guild.
                sprObject.gameObject.SetActive(true);
            }

            // スケール処理.
            unitIcon.transform.SetScale(new Vector3(CONST_SPRITE_SCALE, CONST_SPRITE_SCALE, 1f));
            // Both widgets get the 0.7 scale in every branch, including the hidden one.
            sprObject.transform.SetScale(new Vector3(CONST_SPRITE_SCALE, CONST_SPRITE_SCALE, 1f));


            // 色を変更.
            sprForwardMark.color = GuildDataManager.GetUnitLineColor(info.m_nTrnGuildId, info.m_nUsrUserId, SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId());
        }

        // 番号表示.
        public void SetNo( GuildBattleUnitInfo info ) {

            // 兵科表示するかどうか.
            if (info.IsCorps() == true) {

                // 背景色.
                sprNo.spriteName = GuildDataManager.GetNumberSpriteName( info.m_nUsrUserId );

                // 数字.
                lblNo.text = info.m_nNo.ToString();

                // 文字色.
                lblNo.color = GuildDataManager.GetTeamColor(info.m_nTrnGuildId , SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId() );

                // The badge and number show only for corps units; the else branch hides both for
                // other units.
                sprNo.gameObject.SetActive( true );
                lblNo.gameObject.SetActive( true );

                // 左側と右側を判定する.
                bool isInversion = (SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId() == info.m_nTrnGuildId);


                // デカールの位置情報を変更する.
                DecorationParts parts = unitIcon.GetParts(0);
                // The absolute value is taken first, so the sign depends only on the side and
                // repeated calls cannot flip it. An offset of -12 or 12 becomes -12 with a left
                // pivot for the local guild. For other guilds it becomes 12 with a right pivot,
                // and the badge is turned 180 degrees.
                float offsetX = Mathf.Abs(parts.GetOffsetX());
                if (isInversion == true) {
                    parts.SetOffsetX(-offsetX);
                    parts.SetPivotLeftRight(DecorationParts.ePivotLeftRight.Left);

                    sprNo.transform.SetRotY(0);
                    lblNo.transform.SetRotY(0);
                } else {
                    parts.SetOffsetX(offsetX);
                    parts.SetPivotLeftRight(DecorationParts.ePivotLeftRight.Right);

                    sprNo.transform.SetRotY(180);
                    lblNo.transform.SetRotY(180);
                }

                unitIcon.Rebuilding();
            } else {
                // 兵科以外.
                sprNo.gameObject.SetActive(false);
                lblNo.gameObject.SetActive(false);
            }
        }

        // 属性アイコン変更.
        public void SetAttribute(string spriteName , UIAtlas atlas = null)
        {
            // With no atlas given, the sprite name is looked up in whatever atlas sprAttribute
            // already uses.
            if (atlas != null) {
                sprAttribute.atlas = atlas;
            }
            sprAttribute.spriteName = spriteName;
        }

        // HPバー更新.
        public void UpdateHpBar(float value)
        {
            hpBar.value = value;
        }
        // ステータス更新.
        public void UpdateStatus(GuildBattleUnitInfo info)
        {
            // Shows current over maximum HP as text, for example "300/1200".
            lblHp.text = info.m_nHp.ToString() + "/" + info.m_nMaxHp.ToString();

            // The plus labels are cleared first, so a previous unit's bonus does not remain unless
            // SetPlusLabel writes new text.
            lblAtkPlus.text = string.Empty;
            lblDefPlus.text = string.Empty;

            // 攻撃力.
            lblAtk.text = info.m_nAtk.ToString();
            SingletonMonoBehaviour<GuildBattleManager>.Instance.SetPlusLabel(lblAtkPlus, info.m_nAtkPlus);

            // 防御力.
            lblDef.text = info.m_nDef.ToString();
            SingletonMonoBehaviour<GuildBattleManager>.Instance.SetPlusLabel(lblDefPlus, info.m_nDefPlus);

            // AIパターンがあれば表示する.
            if (m_rootActionPattern != null && m_lblActionPattern != null) {
                // The pattern row is handled only in layouts where both references are wired. It
                // is hidden when the manager returns an empty or null text for the unit's pattern
                // code and id.
                string actionPatternText = SingletonMonoBehaviour<GuildBattleManager>.Instance.GetActionPatternCdText(info.m_BattleUnit.m_nActionPatternCd ,info.m_BattleUnit.m_nActionPatternId);
                if (string.IsNullOrEmpty(actionPatternText) == false){
                    // 表示する.
                    m_rootActionPattern.SetActive(string.IsNullOrEmpty(actionPatternText) == false);
                    m_lblActionPattern.text = actionPatternText;
                }else{
                    // 表示しない.
                    m_rootActionPattern.SetActive(false);
                }
            }



        }

        // 有効無効処理.
        public void SetEnable(bool isEnable)
        {
            // Show uses this to choose between the centre layout and the left and right pair.
            rootObject.SetActive( isEnable );
        }
        
        // 保持している情報を取得する.
        public GuildBattleUnitInfo GetInfo()
        {
            return m_info;
        }

    }

    // メンバー変数
    [SerializeField]
    private GameObject          m_objRoot       = null;     // オブジェクトのルート.
    /// <summary>
    /// At most one of the three order buttons is active at a time, chosen by the action type in
    /// Show.
    /// </summary>
    [SerializeField]
    private UIButton            m_btnAttack     = null;     // 攻撃ボタン.
    [SerializeField]
    private UIButton            m_btnHelp       = null;     // 支援ボタン.
    [SerializeField]
    private UIButton            m_btnBlock      = null;     // 妨害ボタン.
    /// <summary>
    /// Shows the cursor image for the chosen command and is hidden for None.
    /// </summary>
    [SerializeField]
    private UISprite            m_sprActionCommand = null;  // 遷移した時に表示する痕跡的な画像.
    /// <summary>
    /// Only one of the solo and double roots is active, following m_isShowSoloLayout.
    /// </summary>
    [SerializeField]
    private GameObject          m_rootSolo      = null;     // 単体表示用のルート.
    [SerializeField]
    private GameObject          m_rootDouble    = null;     // 二体表示用のルート.
    [SerializeField]
    private infoLayout[]        m_layouts       = null;     // レイアウトリスト.

    /// <summary>
    /// This is the closed position set by OnInit. OnAnime later moves only x, to 0 when open and to
    /// -640 when closed, and leaves y alone.
    /// </summary>
    private const float CONST_START_POS_X = -700.0f;        // 開始位置X.
    private const float CONST_START_POS_Y = -755.0f;        // 開始位置Y.
    private const int   CONST_SPRITE_DEFAULT_SIZE = 70;     // デフォルトサイズ.
    private const int   CONST_SPRITE_GIMMICK_SIZE = 80;     // ギミック用サイズ.
    private const float CONST_SPRITE_SCALE = 0.7f;          // スプライトのスケール.

    /// <summary>
    /// Guards OnAnime so repeated slide-in or slide-out calls do nothing. It also tells
    /// OnAnimComplete whether to hide the root.
    /// </summary>
    private bool                m_isOpen        = false;    // 開いているかどうか.
    private System.Action<GuildBattleUnitInfo>  m_CallbackStatusOpen = null;    // ステータスを開く時のコールバック.

    private eActionType         m_type          = eActionType.None;     // 選択したコマンドの状態.

    /// <summary>
    /// Decides which unit the order buttons target and whether opening plays the OK sound.
    /// </summary>
    private bool m_isShowSoloLayout = true;                 // 単体レイアウトかどうか.

    /// <summary>
    /// Set by OnInit and invoked by OnClickCLose.
    /// </summary>
    private System.Action m_closeCallback = null;           // 閉じた時に起動するコールバック.

    //===================================================================
    /// <summary>
    /// 開始時処理.
    /// </summary>
    //===================================================================
    void Start()
    {
    }

    //===================================================================
    /// <summary>
    /// 初期化処理.
    /// </summary>
    //===================================================================
    public void OnInit(System.Action closeCallback)
    {
        // 初期化.
        m_isOpen = false;
        // Any running tween is stopped before the root is placed at (-700, -755) and hidden.
        // m_isOpen is reset so the next Show animates in.
        iTween.Stop(m_objRoot);
        m_objRoot.transform.SetPosX(CONST_START_POS_X);
        m_objRoot.transform.SetPosY(CONST_START_POS_Y);
        m_objRoot.gameObject.SetActive(false);
        m_closeCallback = closeCallback;
    }

    //===================================================================
    /// <summary>
    /// オープン処理.
    /// </summary>
    //===================================================================
    public void Show(eActionType type, System.Action<GuildBattleUnitInfo> m_callback, GuildBattleUnitInfo leftInfo = null, GuildBattleUnitInfo rightInfo = null)
    {
        // The status callback is replaced on every Show. Passing null makes the status buttons do
        // nothing.
        m_CallbackStatusOpen = m_callback;

        // ボタンを全部無効にする.
        SetActiveAllButton(false);

        // 種別設定.
        m_type = type;
        // All buttons were just turned off, so after this switch at most one is on. None and
        // unknown values leave them all off.
        switch (type)
        {
            case eActionType.None:
                this.m_sprActionCommand.gameObject.SetActive(false);
                break;
            case eActionType.Attack:
                this.m_sprActionCommand.gameObject.SetActive(true);
                this.m_sprActionCommand.spriteName = "singlebattle_other_cursorattack01";
                m_btnAttack.gameObject.SetActive(true);
                break;
            case eActionType.Help:
                this.m_sprActionCommand.gameObject.SetActive(true);
                this.m_sprActionCommand.spriteName = "singlebattle_other_cursorhelp01";
                m_btnHelp.gameObject.SetActive(true);
                break;
            case eActionType.Block:
                this.m_sprActionCommand.gameObject.SetActive(true);
                this.m_sprActionCommand.spriteName = "singlebattle_other_cursorblock01";
                m_btnBlock.gameObject.SetActive(true);
                break;
            default:
                break;
        }

        // 引数のinfoを参考に情報をセットする.
        if( leftInfo == null || rightInfo == null ) {
            // 片方がnull.
            m_isShowSoloLayout = true;
            // Solo mode applies when either info is null. The centre layout is filled from
            // rightInfo when leftInfo is null, and from leftInfo otherwise.
            m_rootSolo.SetActive(true);
            m_rootDouble.SetActive(false);

            // 中央レイアウトをonにして,左右と中央の情報をセットする.
            m_layouts[(int)eLayoutType.Center].SetEnable(true);
            m_layouts[(int)eLayoutType.Left].SetEnable(false);
            m_layouts[(int)eLayoutType.Right].SetEnable(false);

            if( leftInfo == null ) {
                m_layouts[(int)eLayoutType.Center].SetUnit( rightInfo );
            } else {
                m_layouts[(int)eLayoutType.Center].SetUnit(leftInfo);
            }

        } else {
            // どっちにも情報があったら.
            m_isShowSoloLayout = false;
            // In two unit mode, the left and right layouts each get their own info and the centre
            // is disabled.
            m_rootSolo.SetActive(false);
            m_rootDouble.SetActive(true);

            // 中央だけoffにする.
            m_layouts[(int)eLayoutType.Center].SetEnable( false );

            // 左右の情報をセットする.
            m_layouts[(int)eLayoutType.Left].SetEnable(true);
            m_layouts[(int)eLayoutType.Left].SetUnit(leftInfo);
            m_layouts[(int)eLayoutType.Right].SetEnable(true);
            m_layouts[(int)eLayoutType.Right].SetUnit(rightInfo);
        }
        // Sliding in does nothing if the panel is already open, so a second Show only refreshes
        // the contents in place.
        this.OnSlideIn();
    }

    //===================================================================
    /// <summary>
    /// スライドイン処理.
    /// </summary>
    //===================================================================
    public void OnSlideIn()
    {
        this.OnAnime(true);
    }

    //===================================================================
    /// <summary>
    /// スライドアウト処理.
    /// </summary>
    //===================================================================
    public void OnSlideOut()
    {
        this.OnAnime(false);
    }

    //===================================================================
    /// <summary>
    /// アニメーション再生.
    /// </summary>
    //===================================================================
    private void OnAnime(bool isOpen)
    {
        // Same-state calls return here, so no tween restarts and no sound replays.
        if (m_isOpen == isOpen) {
            return;
        }
        m_isOpen = isOpen;

        // 移動処理.
        float toX = isOpen ? 0.0f : -640.0f;
        // The root is activated for both directions so the tween is visible. OnAnimComplete hides
        // it again only after a close.
        m_objRoot.SetActive(true);
        if (isOpen == true && m_isShowSoloLayout == true) {
            // The OK sound plays only when opening the single unit layout.
            OokamiSoundManager.PlaySeOk();
        }

        // iTween moves the local x over 0.5 seconds on an ease-out curve, then calls
        // OnAnimComplete on this object. The previous tween on the root is stopped first, so two
        // moves never overlap.
        Hashtable hash = new Hashtable();
        hash.Add("x", toX);
        hash.Add("time", 0.5f);
        hash.Add("isLocal", true);
        hash.Add("oncomplete", "OnAnimComplete");
        hash.Add("oncompletetarget", this.gameObject);
        hash.Add("easetype", iTween.EaseType.easeOutExpo);
        iTween.Stop(m_objRoot);
        iTween.MoveTo(m_objRoot, hash);
    }

    //===================================================================
    /// <summary>
    /// アニメーション再生終了コールバック.
    /// </summary>
    //===================================================================
    private void OnAnimComplete()
    {
        // Only a finished close hides the root; after an open it stays visible.
        if (m_isOpen == false) {
            // 非表示にする.
            m_objRoot.SetActive(false);
        }
    }

    //===================================================================
    /// <summary>
    /// ステータス開くボタン押下 Left.
    /// </summary>
    //===================================================================
    public void OnClickStatusLeft()
    {
        // Each status button passes its layout's unit, which is null for a layout that was never
        // filled.
        if (m_CallbackStatusOpen != null) {
            m_CallbackStatusOpen( m_layouts[(int)eLayoutType.Left].GetInfo() );
        }
    }

    //===================================================================
    /// <summary>
    /// ステータス開くボタン押下 Right.
    /// </summary>
    //===================================================================
    public void OnClickStatusRight()
    {
        if (m_CallbackStatusOpen != null) {
            m_CallbackStatusOpen(m_layouts[(int)eLayoutType.Right].GetInfo());
        }
    }

    //===================================================================
    /// <summary>
    /// ステータス開くボタン押下 Center.
    /// </summary>
    //===================================================================
    public void OnClickStatusCenter()
    {
        if (m_CallbackStatusOpen != null) {
            m_CallbackStatusOpen(m_layouts[(int)eLayoutType.Center].GetInfo());
        }
    }

    //===================================================================
    /// <summary>
    /// 攻撃ボタンが押されたら.
    /// </summary>
    //===================================================================
    public void OnClickAttack()
    {
        OokamiSoundManager.PlaySeOk();

        // All three orders target the displayed unit: the centre layout's in the single layout,
        // the right layout's in the two unit layout.
        SingletonMonoBehaviour<GuildBattleManager>.Instance.OnSendMessage(GuildBattleManager.eMessage.RunReserveAction , 
            new GuildBattleManager.stMessageRunReserveAction( 
                GuildBattleConst.eActCd.NormalAtk , 
                GetTargetInfo() 
                )
            );
    }

    //===================================================================
    /// <summary>
    /// 援軍ボタンが押されたら.
    /// </summary>
    //===================================================================
    public void OnClickHelp()
    {
        OokamiSoundManager.PlaySeOk();
        SingletonMonoBehaviour<GuildBattleManager>.Instance.OnSendMessage(GuildBattleManager.eMessage.RunReserveAction ,
            new GuildBattleManager.stMessageRunReserveAction( GuildBattleConst.eActCd.Reinforcement , GetTargetInfo()));
    }

    //===================================================================
    /// <summary>
    /// 妨害ボタンが押されたら.
    /// </summary>
    //===================================================================
    public void OnClickBlock()
    {
        OokamiSoundManager.PlaySeOk();
        SingletonMonoBehaviour<GuildBattleManager>.Instance.OnSendMessage(GuildBattleManager.eMessage.RunReserveAction ,
           new GuildBattleManager.stMessageRunReserveAction(GuildBattleConst.eActCd.Interference , GetTargetInfo()));
    }

    // Unit that the order buttons act on: centre in the single layout, right otherwise.
    private GuildBattleUnitInfo GetTargetInfo()
    {
        return m_layouts[(int)(m_isShowSoloLayout ? eLayoutType.Center : eLayoutType.Right)].GetInfo();
    }

    //===================================================================
    /// <summary>
    /// 閉じるボタンがタップされたら.
    /// </summary>
    //===================================================================
    public void OnClickCLose()
    {
        // The close callback runs right after the slide-out tween starts, before the tween
        // finishes and hides the root.
        OokamiSoundManager.PlaySeCancel();
        OnSlideOut();

        if (m_closeCallback != null) {
            m_closeCallback();
        }
    }

    //===================================================================
    /// <summary>
    /// 全てのアクションボタンのアクティブ設定.
    /// </summary>
    //===================================================================
    private void SetActiveAllButton(bool isActive)
    {
        m_btnAttack.gameObject.SetActive(isActive);
        m_btnBlock.gameObject.SetActive(isActive);
        m_btnHelp.gameObject.SetActive(isActive);
    }


    // 静的関数.
    //===================================================================
    /// <summary>
    /// ターゲットカーソル用の色を決める.
    /// </summary>
    //===================================================================
    public static Color GetTargetIconColor( GuildBattleUnitInfo info )
    {
        // Local guild units get opaque cyan, and all other units get opaque (255, 0, 74). The
        // transparent starting value is always replaced.
        Color color = new Color32(0, 0, 0, 0);
        if(info.m_nTrnGuildId == SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId() )
        {
            // 自ギルド.
            color = new Color32(0, 255, 255, 255);
        } else {
            // 相手ギルド.
            color = new Color32(255, 0, 74, 255);
        }

        return color;
    }

}
