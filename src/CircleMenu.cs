/*
 * Runs the rotating sub-menu wheel on the my page. Setup builds one MyPageSubMenuItem per role
 * entry in a coroutine, loading atlases, sorting the items by id and placing each by slot.
 * m_IndexTable maps a display slot to an item index: slots 0 to 2 are the three large positions
 * and higher slots stack in a column. OnNext and OnPrev rotate this table one step and animate
 * every item to its new slot. Update ignores input until setup finishes, turns an up or down flick
 * inside the wheel's area into a rotation, and plays idle icon animations once no rotation or idle
 * animation is still counted.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary> マイページ用の回すメニュークラス </summary>
public class CircleMenu : MonoBehaviour
{
    [SerializeField] private UISprite	m_Bg;
    [SerializeField] private MyPageSubMenuItem m_prefabSubMenuItem;
    [SerializeField] private UIAtlas m_atlasCommon;
    /// <summary> サブメニューアイテムのリスト </summary>
    private List<MyPageSubMenuItem> m_SubItems = new List<MyPageSubMenuItem>();
    /// <summary> 画像のユニークIDを作成するときに使用するDictionary </summary>
    private Dictionary<string, uint> m_imgDic = new Dictionary<string, uint>();
    /// <summary> メニュアイテムがリバースしているか(true = 右から展開) </summary>
    private bool m_isReverse = false;
    /// <summary> セットアップが完了したか </summary>
    private bool m_isSetupCompleate = false;
    /// <summary> ランダムアニメの数 </summary>
    private int m_nRandomAnimCount = 0;
    /// <summary> 回転アニメーション中の数 </summary>
    private int m_nRotateAnimCount = 0;
    /// <summary> 現在サブメニュアイテムの表示位置が左何番目か判定するためのテーブル </summary>
    private int[] m_IndexTable;
    /// <summary> キャンバスの真ん中を原点にしたタッチ位置 </summary>
    private Vector2 m_downPos;
    /// <summary> 円メニューがタッチに反応するエリアのRECT </summary>
    private Vector4 m_vInputArea;

    //--------------------------------------------------------------
	/// <summary> 初期化 </summary>
	private void Awake()
	{
        // NOP
    }

	/// <summary> 開始 </summary>
	private void Start()
	{
        // NOP
    }

	/// <summary> 更新 </summary>
	void Update()
	{
        // Before SetupCoroutine finishes, the index table and input area are not ready, so the
        // whole frame is skipped.
        if ( m_isSetupCompleate == false )
        {
            return;
        }
        
        // タッチ位置をキャンバスの真ん中を原点とした座標に変換する
        if ( InputManager.IsTouch(0) )
        {
            Vector2 pos = InputManager.GetTouchPos(0);
            // m_downPos keeps the last touched point, so the area test below still has a position
            // on frames without a touch.
            m_downPos = new Vector2( Configuration.DisplayToGame( pos.x - Screen.width / 2 ), Configuration.DisplayToGame( pos.y - Screen.height / 2 ) );
        }

        // 判定エリア内でタッチされているかの判定
        if ( IsDownOnRect(m_downPos) == true )
        {
            // 判定エリア内でフリックされたかの判定
            var flick_dir = InputManager.GetFlickDir(0);
            // Any flick with an upward part moves to the next item and any with a downward part to
            // the previous one; other directions fall to default and do nothing.
            switch ( flick_dir )
            {
                case TouchInput.eFlickDir.Up:
                case TouchInput.eFlickDir.RightUp:
                case TouchInput.eFlickDir.LeftUp:
                    OnNext();
                    break;
                case TouchInput.eFlickDir.RightDown:
                case TouchInput.eFlickDir.Down:
                case TouchInput.eFlickDir.LeftDown:
                    OnPrev();
                    break;
                default:
                    break;
            }
        }

        // ランダムアニメと回転アニメがすべて終了したらランダムアニメを再生する
        if ( m_nRandomAnimCount <= 0 && m_nRotateAnimCount <= 0 )
        {
            // The idle animation restarts only when both counters are at or below zero, so it
            // waits for rotations to end.
            PlayAnimCircleIcon();
        }
    }

    /// <summary> セットアップを開始する </summary>
    public void Setup( bool isReverse, List<MyUserData.RoleMenuData> role_datas )
    {
        MenuManager.Instance.StartCoroutine( SetupCoroutine(isReverse, role_datas) );
    }

	/// <summary> セットアップのCoroutine </summary>
	private IEnumerator SetupCoroutine(bool isReverse, List<MyUserData.RoleMenuData> role_datas)
	{
        // 変数の初期化
        m_nRandomAnimCount = 0;
        m_nRotateAnimCount = 0;
        // Clearing the flag stops Update from reading the table and input area while they are
        // rebuilt.
        m_isSetupCompleate = false;

        // メニュアイテムがリバースしているか(true = 右から展開)
        m_isReverse = isReverse;

        // 位置決め
        float pos_x = Math.Abs( this.transform.GetPosX() );
        // Keeps the current distance from the center, but puts the wheel on the negative x side
        // when reversed and on the positive side otherwise.
        this.transform.SetPosX( m_isReverse ? -pos_x : pos_x );

        int count = role_datas.Count;
        // サブメニュアイテムが足りない場合は追加する
        if ( m_SubItems.Count < count )
        {
            // The pool grows to the entry count; new items start inactive, and the coroutine
            // yields after every second one to spread the cost across frames.
            int num = count - m_SubItems.Count;
            for ( int i = 0; i < num; ++i )
            {
                MyPageSubMenuItem item = Instantiate( m_prefabSubMenuItem ) as MyPageSubMenuItem;
                item.transform.AttachParent( this.gameObject );
                m_SubItems.Add( item );
                item.gameObject.SetActive( false );

                // 処理負荷軽減用
                if ( ( i & 1 ) == 1 )
                {
                    yield return null;
                }
            }
        }
        // サブメニュアイテムが多い場合は削除する
        else if ( m_SubItems.Count > count )
        {
            // Surplus items are destroyed from the end, so the remaining indices still pair with
            // role_datas.
            for ( int i = m_SubItems.Count - 1; i >= count; --i )
            {
                MyPageSubMenuItem item = m_SubItems[i] as MyPageSubMenuItem;
                GameObject.Destroy(item.gameObject);
                m_SubItems.Remove(item);
            }
        }
        

        UIAtlas defAtlas = null;
        {
            // Waits for the default sub-menu atlas, which is used for the background and passed to
            // every item.
            yield return this.StartCoroutine(SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetDefaultSubMenuAtlas((UIAtlas res) => {
                defAtlas = res;
            }));
            m_Bg.atlas = defAtlas;
        }

		// マイページサブメニュの作成
		{
			// マイページサブメニュの作成
			for (int i = role_datas.Count - 1; i >= 0; --i)
			{
				UIAtlas atlas = null;
				// Runs from the last entry to the first, so removing an item whose atlas failed to
				// load does not shift the lower items still to be processed; m_SubItems[i] pairs
				// with role_datas[i].
				yield return StartCoroutine(SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.LoadSubMenuAtlas(role_datas[i].atlasName, (UIAtlas res) => { atlas = res; }));
				if (atlas != null)
				{
                    m_SubItems[i].Init(defAtlas, atlas, role_datas[i]);
				}
				else
				{
					MyPageSubMenuItem item = m_SubItems[i] as MyPageSubMenuItem;
					GameObject.Destroy(item.gameObject);
					m_SubItems.Remove(item);
				}
			}
		}
		// The count now excludes items dropped for a missing atlas.
		count = m_SubItems.Count;
		// アイテムのソート
		{
			// アイテムのソート
			m_SubItems.Sort
				(
				delegate (MyPageSubMenuItem a, MyPageSubMenuItem b)
				{
					// Items end up in ascending m_Id order, which is the order the table rotates
					// through.
					return a.m_Id - b.m_Id;
				}
				);
		}
		// 座標を列挙する
		int offset_idx = 0;
		// 現在のindexテーブルに6番目の項目を保持していたら、サブメニュが6個以上の時に表示サブメニュが都合の良い場所に表示される
		if (m_IndexTable != null && count > m_IndexTable[1])
		{
			// Keeps the previously centered item in slot 1 after a rebuild: e.g. if slot 1 held
			// item 5 and there are now 6 items, the offset is 4 and the table becomes 4,5,0,1,2,3.
			// The count check ensures the old index still exists.
			offset_idx = m_IndexTable[1] - 1;
		}
		// インデックスの初期化
		m_IndexTable = new int[count];
		for (int i = 0; i < count; ++i)
		{
			int idx = i + offset_idx;
			// The offset can be -1 when the old middle item was index 0, so indices wrap in both
			// directions and every table entry stays a valid item index.
			if (idx < 0)
			{
				idx = count + idx;
			}
			else if (idx >= count)
			{
				idx -= count;
			}
			m_IndexTable[i] = idx;
		}
        // アイテムの座標を初期化する
        for (int i = 0; i < count; ++i)
        {
            int idx = m_IndexTable[i];
            MyPageSubMenuItem item = m_SubItems[idx];
            
            // 目標の座標取得
            Vector3 pos = GetTargetPos(i);
            item.transform.SetPos(pos);
            item.transform.SetScale(0f);

            // 表示
            item.gameObject.SetActive( true );

            // 遷移前に動いている可能性がある為止めておく
            iTween.Stop( item.gameObject );

            // Items in slots above 2 take the small state; the delay starts at 0.25 s and grows by
            // 0.12 s per slot so items appear one after another, e.g. slot 3 starts at 0.61 s.
            item.ChangeState((i > 2) ? MyPageSubMenuItem.eState.Small : MyPageSubMenuItem.eState.Default, 0.5f, i * 0.12f + 0.25f, iTween.EaseType.spring);
        }

        // 背景ロゴを初期化する (反転しているときはyを180度回す)
        this.m_Bg.transform.SetRotY( m_isReverse ? 180 : 0 ); // --> 表示座標

        // 入力判定エリアを作成する
        m_vInputArea = this.GetRect();

    	// セットアップ完了フラグを立てる
	    m_isSetupCompleate = true;
	}

    // 画像２回読み込みを避ける為のユニークＩＤを作成する
    private uint MakeUniqueId(string atlasName)
    {
        // 存在すればユニークIDを返す
        if (m_imgDic.ContainsKey(atlasName))
        {
            return m_imgDic[atlasName];
        }

        // ユニークIDを払い出す(重複しないようにする)
        uint uniqueId = 0;
        // Picks the smallest id not yet given to any name, e.g. with 0 and 2 taken it returns 1; a
        // name seen before gets its first id back.
        while (m_imgDic.ContainsValue(uniqueId))
        {
            ++uniqueId;
        }

        // 辞書に登録する
        m_imgDic[atlasName] = uniqueId;

        // ユニークIDを返す
        return uniqueId;
    }

    /// <summary> サブメニュアイテムの数を取得する </summary>
    public int GetCount()
    {
        return m_SubItems.Count;
    }

    /// <summary> サブメニ項目のチュートリアル演出を行っているか設定する </summary>
    /// <param name="isEnabled">true = 行う</param>
    /// <param name="screenState">対象のScreen</param>
    public void SetEnableTutorial(bool isEnabled, SceneManager.eScreenState screenState)
    {
        // Every item whose screen state matches is updated, so several items can share the
        // setting.
        for (int i = 0; i < GetCount(); ++i)
        {
            MyPageSubMenuItem item = m_SubItems[i];
            if (item.GetScreenState() == screenState)
            {
                item.SetEnableTutorial(isEnabled);
            }
        }
    }

    /// <summary> テーブルのIndexからサブメニュアイテムのStateを取得する </summary>
    private MyPageSubMenuItem GetItemToTableIdx(int idx)
    {
        // Converts a display slot to the item shown there.
        return m_SubItems[ m_IndexTable[idx] ];
    }

    /// <summary> サブメニュアイテムの目標位置を取得する </summary>
    private Vector3 GetTargetPos(int idx)
    {
        float	x = 0;
        float	y = 0;
        float	z = 1;

        // Slots 0 to 2 are fixed points on the arc. Every higher slot uses x -35 and z 0.5 and,
        // with more than four items, is spaced 100 apart around y 0, e.g. with 6 items slots 3, 4
        // and 5 sit at y -100, 0 and 100. With exactly four items the single extra slot stays at y
        // 0.
        switch (idx)
        {
            case 0: // 一番古い項目
                x = -118;
                y = 155;
                break;
            case 1: // 真ん中の項目(一番大きく表示）
                x = -235;
                y = 0;
                break;
            case 2: // 一番新しい項目
                x = -118;
                y = -155;
                break;
            default: // それ以外の項目 (3以上)
                x = -35;
                y = 0;
                z = 0.5f;
                int num = m_SubItems.Count - 3; // 対象数
                if (m_SubItems.Count > 4)
                {
                    float height = 100 * (num - 1); // 目標アイテムの最大表示サイズ (100はアイテムの高さ)
                    y = ((idx - 3) * 100) - (height / 2); // アイテムは100づつ縦に並んで表示される為100倍している
                }
                break;
        }
        // The x is mirrored for a reversed wheel, matching the position flip in SetupCoroutine.
        return new Vector3(m_isReverse ? -x : x, y, z);
    }

    /// <summary> 次のサブメニュに切り替える </summary>
    public void OnNext()
    {
        OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Wheel);

        // Rotates the table one step left, e.g. 0,1,2,3 becomes 1,2,3,0, so the item in slot 1
        // moves to slot 0; at least one item is needed.
        int idx = this.m_IndexTable[0];
        for (int i = 0; i < GetCount() - 1; ++i)
        {
            this.m_IndexTable[i] = this.m_IndexTable[i + 1];
        }
        this.m_IndexTable[GetCount() - 1] = idx;

        PlayAnim();
    }

    /// <summary> 前のサブメニュに切り替える </summary>
    public void OnPrev()
    {
        OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Wheel);

        // Rotates one step right, e.g. 0,1,2,3 becomes 3,0,1,2, which undoes one OnNext.
        int idx = this.m_IndexTable[GetCount() - 1];
        for (int i = GetCount() - 1; i >= 1; --i)
        {
            this.m_IndexTable[i] = this.m_IndexTable[i - 1];
        }
        this.m_IndexTable[0] = idx;

        PlayAnim();
    }

    /// <summary> 四角とタッチのあたり判定 </summary>
    private bool IsDownOnRect(Vector2 pos, Vector4 rect)
    {
        // チュートリアル中かポップアップ表示中は操作を受け付けない
        if ( SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial ||
             SingletonMonoBehaviour<MenuManager>.Instance.IsPopupOpen )
        {
            return false;
        }

        // rect is packed as left, top, right, bottom, the layout GetRect builds, and the point
        // must lie strictly inside it.
        if (pos.x > rect.x && pos.x < rect.z && pos.y < rect.y && pos.y > rect.w)
        {
            return true;
        }
        return false;
    }

    /// <summary> 判定エリアを求める </summary>
    public Vector4 GetRect()
    {
        Vector4 screenPos   =  SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.m_ScreenPos;
        Vector3 circlePos   =  OokamiUtil.GetAbsolutePosition(this.transform);
        // Half the background height, e.g. 400 gives 200; with the wheel at y 50 the area runs
        // from y -150 to 250, while left and right come from the scene's screen rect.
        int     height      =  ( m_Bg.height >> 1 );

        float left          =  screenPos.x;
        float right         =  screenPos.z;
        float top           =  height + circlePos.y;
        float bottom        = -height + circlePos.y;

        Vector4 rect        =  new Vector4(left, top, right, bottom);
        
        return rect;
    }

	/// <summary> 四角とタッチのあたり判定 </summary>
	private bool IsDownOnRect(Vector2 pos)
    {
        // チュートリアル中かポップアップ表示中は操作を受け付けない
        if ( SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial ||
             SingletonMonoBehaviour<MenuManager>.Instance.IsPopupOpen )
        {
            return false;
        }

        // Same test as the overload above, but against the area stored at the end of setup.
        if ( pos.x > m_vInputArea.x && pos.x < m_vInputArea.z && 
             pos.y < m_vInputArea.y && pos.y > m_vInputArea.w )
        {
            return true;
        }
        return false;
    }

    /// <summary> アニメーションを再生する </summary>
    private void	PlayAnim()
    {
        // The counter ends equal to the item count, and each finished move calls EndRotateAnim by
        // name, which counts it back down.
        m_nRotateAnimCount = 0;
        for (int i = 0; i < GetCount(); ++i)
        {
            ++m_nRotateAnimCount;
            MyPageSubMenuItem item = GetItemToTableIdx(i) as MyPageSubMenuItem;

            // 目標の座標取得
            Vector3 pos = GetTargetPos(i);

            // 遷移前に動いている可能性がある為止めておく
            iTween.Stop( item.gameObject );

            Hashtable hash = new Hashtable();
            hash.Add("x", pos.x);
            hash.Add("y", pos.y);
            hash.Add("time", 0.2f);
            hash.Add("isLocal", true);
            hash.Add("easetype", iTween.EaseType.easeOutCirc);
            hash.Add("oncomplete", "EndRotateAnim" );
            hash.Add("oncompletetarget", this.gameObject);
            iTween.MoveTo(item.gameObject, hash);
            // The state change runs alongside the 0.2 s move, with slots above 2 going to the
            // small state.
            item.ChangeState((i > 2) ? MyPageSubMenuItem.eState.Small : MyPageSubMenuItem.eState.Default, 0.8f, 0.0f, iTween.EaseType.easeOutExpo);
        }

        // Zeroed so that Update waits only on the rotation count before restarting the idle
        // animation.
        m_nRandomAnimCount = 0;
    }
    
    /// <summary> 回転アニメの終了通知が来る </summary>
    private void EndRotateAnim()
    {
        --m_nRotateAnimCount;
    }

    /// <summary> サブメニュアイテムのアイコンにゆらぎをつける一定間隔で呼ばれる </summary>
    private void PlayAnimCircleIcon()
    {
        // Only table slots 0 to 2 wobble, so the wheel needs at least three items here; each call
        // adds one to the counter and its callback takes it back off.
        for ( int i = 0; i < 3; ++i )
        {
            ++m_nRandomAnimCount;
            MyPageSubMenuItem item = GetItemToTableIdx(i) as MyPageSubMenuItem;
            item.PlayAnimIcon(
                () =>
                {
                    --m_nRandomAnimCount;
                }
            );
        }
    }
}
