/*
 * Drives one cell of a unit catalog grid from an InitData passed to Init. Empty entries hide the
 * cell. Locked entries show only the catalog number. Unlocked entries hide the lock icon and load
 * the unit icon, greyed when the unit is not owned. Taps, long taps and GetParameter then use the
 * unlock flag and master id stored during Init.
 */
using UnityEngine;

public class OtherUnitBookListItem : BaseGridItem
{
    public class InitData
    {
        public InitData(bool isEmpty,bool isUnlock,bool isHaveUnit,MasterUnit.MasterUnitData unit)
        {
            this.isEmpty = isEmpty;
            this.isUnlock = isUnlock;
            this.isHaveUnit = isHaveUnit;
            mstUnitData = unit;
        }
        /// <summary>
        /// 初期化用に空にする
        /// </summary>
        public bool isEmpty { get; private set; }
        /// <summary>
        /// 解放状態
        /// </summary>
        public bool isUnlock { get; private set; }
        /// <summary>
        /// ユニット班に所有してる状態
        /// </summary>
        public bool isHaveUnit { get; private set; }
        /// <summary>
        /// マスタデータ
        /// </summary>
        public MasterUnit.MasterUnitData mstUnitData { get; private set; }
    }

    /// <summary>
    /// NO
    /// </summary>
    [SerializeField]
    private UILabel m_lblNo;
    /// <summary>
    /// 未解放用錠前アイコン( 任意 )
    /// </summary>
    [SerializeField]
    private UISprite m_iconLock;
    /// <summary>
    /// ユニットアイコン
    /// </summary>
    [SerializeField]
    private LoadIcon m_LoadIcon;

    private bool m_isEmpty;
    private bool m_isHaveUnit;
    private bool m_isUnlock;

    private int m_user_unit_id; // 図鑑

    void Start()
    {
    }

    public override void Init(int index, object param,bool reinit = true)
    {
        // The cast throws InvalidCastException if param is any other type.
        var _initData = (InitData)param;

        m_isEmpty = _initData.isEmpty;
        // 隙間
        if (m_isEmpty)
        {
            // Gap cells return before any other field is written, so those fields keep earlier
            // values.
            gameObject.SetActive(false);
            return;
        }
        else
            gameObject.SetActive(true);

        //　番号の取得
        m_lblNo.text = "No." + _initData.mstUnitData.book_no;

        m_isUnlock = _initData.isUnlock;

        if (!m_isUnlock)
        {
            // Locked cells stop here, so the icon, stored id and ownership flag are not set on
            // this call.
            return;
        }
        else
        {
            // ロック画像消去
            m_iconLock.gameObject.SetActive(false);

            // Kept so that GetParameter can look the unit up again later.
            m_user_unit_id = _initData.mstUnitData.mst_id;

            // ユニットアイコン
            m_LoadIcon.SetIconSprite((int)OokamiConst.ePresentCd.Unit, m_user_unit_id);
            // 未所持
            m_isHaveUnit = _initData.isHaveUnit;
            if (!m_isHaveUnit)
            {
                // Grey marks a unit that is unlocked but not owned.
                m_LoadIcon.SetColor(UtilColor.Gray);
            }
        }
    }

    public override void InitDefault()
    {
    }

    public override void OnLongTapItem()
    {
        // The sound plays only when a callback is registered and the entry is unlocked.
        if (longTapFunc != null && m_isUnlock)
        {
            OokamiSoundManager.PlaySeTap();
            longTapFunc(this);
        }
    }

    public override void OnTapItem()
    {
        if (tapFunc != null && m_isUnlock)
        {
            OokamiSoundManager.PlaySeTap();
            tapFunc(this);
        }
    }

    public override object GetParameter()
    {
        // The id is converted to a string key, so id 15 looks up "15".
        return MasterUnit.Get(m_user_unit_id.ToString());
    }
}
