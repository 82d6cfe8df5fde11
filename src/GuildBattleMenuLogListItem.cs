/*
 * A guild battle log row built on the normal log row. Init unpacks an InitData, passes its
 * activity record to the base class, then, unless the entry is an admin message, sets the icon,
 * the frame color, a left or right layout depending on whether the entry belongs to the player's
 * guild, and an optional number badge. SetupHeight lays the row out again from the drawn log text
 * and sizes the background and collider.
 */
using System;
using UnityEngine;


public class GuildBattleMenuLogListItem : GuildBattleMenuNormalLogListItem
{
	// <summary>
	// 初期化毎にばらばらのデータを渡して処理させるための構造体
	// </summary>
	public struct InitData
	{
		/// <summary>
		/// Chaining to this() lets the struct's auto-properties be assigned inside the constructor.
		/// </summary>
		public InitData(int no, string sprite_name, UIAtlas atlas, GuildBattleActivityList activity, long leaderUnitId = 0) : this()
		{
			this.no = no;
			icon_sprite_name = sprite_name;
			icon_atlas = atlas;
			activity_list = activity;
			this.leaderUnitId = leaderUnitId;
		}


		public int no { get; private set; }
		public string icon_sprite_name { get; private set; }
		public UIAtlas icon_atlas { get; private set; }
		public GuildBattleActivityList activity_list { get; private set; }
		public long leaderUnitId { get; private set; }
	}


	// <summary>
	// NOからトレーナーNameへの間に表示するラベルへの参照（スクリプト上でしか参照しない場合は必要ない）
	// </summary>
	[SerializeField] private UILabel m_lblNo = null;
	[SerializeField] private UISprite m_sprIcon = null;
	[SerializeField] private UISprite m_sprFrame = null;
	[SerializeField] private UISprite m_sprNo = null;
	[SerializeField] private LoadIcon m_LoadIcon = null;


	// <summary>
	// 初期化処理をここに記述する
	// </summary>
	public override void Init(int index, object param, bool reinit = false)
	{
		// Unboxing throws if param is not an InitData; only activity_list reaches the base Init.
		var init_data = (InitData)param;
		var param_data = init_data.activity_list;

		//これは親クラスにやらせる
		base.Init(index, param_data, reinit);

		if(param_data.m_eActivityCd == GuildBattleConst.eActivityCd.AdminMessage)
		{
            // Admin messages stop here, so the icon, frame and number badge are left as they were.
            return;
		}


		long userid = GuildDataManager.GetTrnGuildId();

		// アイコンの設定（今回はコンストラクタで渡してきている）
		if (init_data.icon_atlas != null)
		{
			// ローカルのアトラスからアイコンを設定する場合
			m_sprIcon.spriteName = init_data.icon_sprite_name;
			// With a local atlas the named sprite is used directly; with no atlas the icon is
			// loaded by leaderUnitId instead.
			m_sprIcon.atlas = init_data.icon_atlas;
		}
		else
		{
			// サーバからアイコンを設定する場合
			m_LoadIcon.SetIconSprite((int)OokamiConst.ePresentCd.Unit, init_data.leaderUnitId, 0);
		}

		// 台座の色
		m_sprFrame.color = GuildDataManager.GetUnitLineColor(param_data.m_lTrnGuildId, param_data.m_lUsrUserId, userid);

		// 自分のギルドか相手のギルドかで表示位置を逆転させる
		if(param_data.m_lTrnGuildId == GuildDataManager.GetTrnGuildId())
		{
			// 自分のダンナ
			m_LoadIcon.transform.SetPosX(-Math.Abs(m_LoadIcon.transform.GetPosX()));
			// Taking Abs before forcing the sign gives the same layout whichever side a reused row
			// held before. Own-guild rows put the icon left and the log right. Other rows mirror
			// this and turn the number label and badge 180 degrees about Y.
			m_lblLog.transform.SetPosX( Math.Abs(m_lblLog.transform.GetPosX()));
			m_lblNo.transform.SetRotY(0);
			m_sprNo.transform.SetRotY(0);
			m_sprNo.transform.SetPosX(-Mathf.Abs(m_sprNo.transform.GetPosX()));
		}
		else
		{
			// 相手のダンナ
			m_LoadIcon.transform.SetPosX( Math.Abs(m_LoadIcon.transform.GetPosX()));
			m_lblLog.transform.SetPosX(-Math.Abs(m_lblLog.transform.GetPosX()));
			m_lblNo.transform.SetRotY(180);
			m_sprNo.transform.SetRotY(180);
			m_sprNo.transform.SetPosX(Mathf.Abs(m_sprNo.transform.GetPosX()));
		}


		// NO表示要素
		if(init_data.no > 0)
		{
			// The badge shows only for a positive no, with color and sprite chosen from the
			// entry's guild and user.
			m_sprNo.gameObject.SetActive(true);

			m_lblNo.text  = init_data.no.ToString();
			m_lblNo.color = GuildDataManager.GetNumberColor(param_data.m_lTrnGuildId, param_data.m_lUsrUserId, userid);
 
            m_sprNo.spriteName = GuildDataManager.GetNumberSpriteName(param_data.m_lUsrUserId);
		}
		else
		{
			m_sprNo.gameObject.SetActive(false);
		}
	}


	public override void OnLongTapItem()
	{
		// Taps and long taps are ignored, and GetParameter returns null.
		return;
	}

	public override void OnTapItem()
	{
		return;
	}

	public override void InitDefault() { }

	public override object GetParameter()
	{
		return null;
	}

	// 高さを再計算する
	protected override void SetupHeight()
	{
		// ラベルの縦の長さを取得
		int height = (int)(-m_lblLog.drawingDimensions.y + m_lblLog.drawingDimensions.w);

		// 背景の高さを取得
		int bg_height = height < m_sprFrame.height ? m_sprFrame.height : height;

		// 背景の縦の長さの半分を取得
		int half_height = bg_height >> 1;

		// 上辺のY座標を再計算（バナーの下端のY座標 - タイトルの高さ - 15 - 台座の半分の長さ）
		float y = m_sprTitleBg.transform.GetPosY() - m_sprTitleBg.height - 15 - half_height;

		// 各座標を再計算
		m_LoadIcon.transform.SetPosY(y);
		// Example: label height 40 and frame height 60 give bg_height 60 and half 30. With the
		// title at y -10 and height 20, y is -10-20-15-30 = -75, the background height is 75+30+15
		// = 120, and the collider is 135.
		m_lblLog.transform.SetPosY(y);

		// 背景要素の長さを計算
		bg_height = (int)-(y - half_height - 15);

		// 背景要素の長さを設定
		m_sprBg.height = bg_height;

		// コライダの更新と列全体の再配置
		SetupCollider(bg_height + 15);

	}
}
