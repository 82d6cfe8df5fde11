/*
 * Wraps one login bonus as a pair of BonusData objects built from two server dictionaries, either
 * of which may be null. Each BonusData reads its fields defensively, so a missing string becomes
 * empty and a missing after_days or slot_cd becomes 0.
 */
using System.Collections.Generic;

/// <summary>
/// ログインボーナス（user/loginBonus の login_bonus_list）
/// 通常ボーナスは today と special、イベントボーナスは一件ずつで special は無し（null）。
/// </summary>
public class LoginBonusData
{
	/// <summary>
	/// ボーナス一件
	/// </summary>
	public class BonusData
	{
		public BonusData(Dictionary<string, object> data)
		{
			m_LoginBonusTitle		= GetString(data, "login_bonus_title");
			m_LoginBonusItemName	= GetString(data, "login_bonus_item_name");
			m_Message				= GetString(data, "message");
			// after_days and slot_cd default to 0 when absent, while present_cd and present_id are
			// read without a presence check.
			m_AfterDays				= data.ContainsKey("after_days") ? DataGetter.GetDictDataIntZ(data, "after_days") : 0;
			m_PresentCd				= DataGetter.GetDictDataIntZ(data, "present_cd");
			m_PresentId				= DataGetter.GetDictData<long>(data, "present_id", true);
			m_SlotCd				= data.ContainsKey("slot_cd") ? DataGetter.GetDictDataIntZ(data, "slot_cd") : 0;
		}

		public string m_LoginBonusTitle { get; private set; }		/// ボーナスのタイトル
		public string m_LoginBonusItemName { get; private set; }	/// 報酬名
		public string m_Message { get; private set; }				/// 受け取りメッセージ
		public int m_AfterDays { get; private set; }				/// 特別ボーナスまでの日数
		public int m_PresentCd { get; private set; }				/// プレゼントcd
		public long m_PresentId { get; private set; }				/// プレゼントマスタid
		public int m_SlotCd { get; private set; }					/// スロット段階番号

		private static string GetString(Dictionary<string, object> data, string key)
		{
			// A missing key gives string.Empty, so the three text properties are not null because
			// a key is absent.
			return data.ContainsKey(key) ? DataGetter.GetDictData<string>(data, key) : string.Empty;
		}
	}

	public LoginBonusData(Dictionary<string, object> normal, Dictionary<string, object> special)
	{
		// A null dictionary gives a null bonus, so callers must check m_NormalBonus and
		// m_SpecialBonus before use.
		m_NormalBonus	= (normal != null) ? new BonusData(normal) : null;
		m_SpecialBonus	= (special != null) ? new BonusData(special) : null;
	}

	public BonusData m_NormalBonus { get; private set; }		/// 本日のボーナス
	public BonusData m_SpecialBonus { get; private set; }		/// 特別ボーナス
}
