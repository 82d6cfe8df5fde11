/*
 * Models one player party: a leader, a fixed-length array of wall units and a fixed-length array
 * of bullet units, all UserUnitListData taken from the player's own data in PlayerManager. A party
 * is built in one of three ways: with default members from a slot index, from a server dictionary,
 * or by Clone. It is then edited through the Set and Remove methods. SetLeader, SetWallUnit,
 * SetBulletUnit and RemoveUnit call UpdatePartyList on the player's data after a change; the Clear
 * methods, RemoveWallUnit, RemoveBulletUnit and direct writes into the returned arrays do not.
 * Lookups match units by user unit id, master unit id or class id.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class UserParty
{
	/// <summary>
	/// Printed by DebugLog in place of an id when a slot is empty.
	/// </summary>
	const string CONST_PARTY_MEMBER_NOT_EXIST = "0"; 


	/// <summary>
	/// Slot counts come from OokamiConst, and the index-based setters check against these array
	/// lengths.
	/// </summary>
	private	UserUnitListData[]	m_wallUnits = new UserUnitListData[OokamiConst.CNT_PARTY_WALL_LENGTH];
	private	UserUnitListData[]	m_bulletUnits = new UserUnitListData[OokamiConst.CNT_PARTY_BULLET_LENGTH];
	private	UserUnitListData	m_leader;

	private	string m_leaderSkillId;
	private	string m_partyName;

	private	int m_index;
	private	int	m_partyId;
	private	int	m_partyNo;

	private string _tmp = "original";

	/// <summary>
	/// "original" is eight characters long, so the first read appends the current time and later
	/// reads return that same text. The setter only works while the text is eight characters or
	/// fewer. Clone sets "clone" through it before any read, so a clone's tag becomes "clone" plus
	/// the time of its first read.
	/// </summary>
	private string tmp
	{
		get
		{
			if (_tmp.Length <= 8)
			{
				_tmp += System.DateTime.Now.ToString();
			}
			return _tmp;
		}
		set
		{
			if (_tmp.Length <= 8)
			{
				_tmp = value;
			}
		}
	}

	public UserParty()
	{
	}
	/// <summary>
	/// Unless idx is -999, the player's list must hold at least two units, because the two lowest
	/// by SortNo become the leader and the first bullet. With -999 all slots stay empty, and only
	/// the index and the default name are set.
	/// </summary>
	public UserParty(int idx)
	{
		index = idx;
		//リーダー
		List<UserUnitListData> lstUserUnit = new List<UserUnitListData>();
		lstUserUnit.AddRange(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UnitList);

		//ユニットをソート
		lstUserUnit.Sort((UserUnitListData a, UserUnitListData b) =>
		{
			return a.SortNo - b.SortNo;
		});

		if (idx != -999)
		{
			// Assigned directly rather than through SetLeader, so no leader skill id is recorded
			// and the party list is not refreshed.
			m_leader = lstUserUnit[0];
			m_bulletUnits[0] = lstUserUnit[1];
		}
		m_partyName = string.Format(TextGetter.Get("Fotmat_DefaultPartyName"), idx.ToKanjiString());
	}
	/// <summary>
	/// Wall slot i is read from key user_unit_id plus i+1, where 0 means an empty slot. Each
	/// shot_list entry i fills bullet slot i, so more entries than bullet slots throws. m_index is
	/// not set here and stays 0.
	/// </summary>
	public UserParty(Dictionary<string,object> data)
	{
		MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		int leaderId = DataGetter.GetDictData<int>(data, "user_unit_leader_id");
		// SetLeader also records the leader's skill id and, for a non-null unit, refreshes the
		// party list.
		SetLeader(SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetUnit(leaderId));
		for (int i = 0; i < m_wallUnits.Length ; ++i)
		{
			int id = DataGetter.GetDictData<int>(data, "user_unit_id" + (i +1));
			m_wallUnits[i] = (id == 0)?null:myData.GetUnit(id);
		}

		PartyId = 	DataGetter.GetDictData<int>(data, "usr_user_deck_id");
		m_partyName = 	DataGetter.GetDictData<string>(data, "user_deck_name");
		m_partyNo = 	DataGetter.GetDictData<int>(data, "user_deck_no");
       
		List<object> shotList = DataGetter.GetDictData<List<object>>(data, "shot_list");
		if (shotList != null)
		{
			for (int i = 0; i < shotList.Count; ++i)
			{
				int nextShotId = int.Parse(shotList[i].ToString());
				m_bulletUnits[i] = myData.GetUnit(nextShotId);
			}
		}
	}
	/// <summary>
	/// パーティクラスをクローン化する
	/// </summary>
	/// <returns>The clone.</returns>
	public UserParty Clone()
	{
		// Runs the index constructor, which reads the player's unit list and may fill default
		// members; the initializer then overwrites those members. Array.Clone makes shallow
		// copies, so the clone has its own slots but shares the unit objects.
		return new UserParty(m_index)
		{
			m_partyId = this.m_partyId,
			m_partyNo = this.m_partyNo,
			m_partyName = this.m_partyName,
			m_leaderSkillId = this.m_leaderSkillId,
			m_leader = this.m_leader,
			m_wallUnits  = (UserUnitListData[])this.m_wallUnits.Clone(),
			m_bulletUnits  = (UserUnitListData[])this.m_bulletUnits.Clone(),
			tmp = "clone",
		};
	}
	/// <summary>
	/// Copies the members, the name and the skill id, but keeps this party's id, number and index;
	/// it does not refresh the party list.
	/// </summary>
	public void Overwrite(UserParty party)
	{
		if (party == null)
		{
			return;
		}

		m_partyName = party.m_partyName;
		m_leaderSkillId  = party.m_leaderSkillId;
		m_leader = party.m_leader;

		m_wallUnits = (UserUnitListData[])party.m_wallUnits.Clone();
		m_bulletUnits = (UserUnitListData[])party.m_bulletUnits.Clone();
	}
	/// <summary>
	/// Empty slots stay in the list as null, in the order leader, walls, bullets, so its count is
	/// always one plus both array lengths.
	/// </summary>
	public List<UserUnitListData> GetUnitList()
	{
		var list = new List<UserUnitListData>();
		list.Add(m_leader);
		list.AddRange(m_wallUnits);
		list.AddRange(m_bulletUnits);
		return list;
	}
	
	#region Property
	public int index
	{
		get { return m_index;}
		set {m_index= value ;}
	}

	public int PartyId
	{
		get{ return m_partyId;}
		set{ m_partyId = value;}
	}
	public int PartyNo    
	{
		get{ return m_partyNo;}
		set{ m_partyNo = value;}
	}

	#endregion
	/// <summary>
	/// 壁のユニットを設定する
	/// </summary>
	/// <returns>失敗ならfalse</returns>
	/// <param name="data">Data.</param>
	/// <param name="index">Index.</param>
	public	bool SetWallUnit(UserUnitListData data , int index)
	{
		// Index -1 is routed to SetLeader; any other index outside the wall array returns false. A
		// null data clears the slot.
		if (0 > index || this.m_wallUnits.Length <= index)
		{
			if (index== -1)
			{
				SetLeader(data);
				return true;
			}
			return false;
		}
		m_wallUnits[index] = data;

        // 壁ユニットを保持するので、パーティリストを更新
        SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UpdatePartyList();
        
		return true;
	}
	/// <summary>
	/// Joins the tag, the leader and each wall slot with "::", writing "0" for empty slots; bullets
	/// are left out. Reading tmp here can stamp the time on first use.
	/// </summary>
	public string DebugLog()
	{
		string str = tmp + " ::";
		str+= (m_leader==null)?CONST_PARTY_MEMBER_NOT_EXIST:m_leader.UserUnitId.ToString();
		for (int i = 0; i < m_wallUnits.Length ; ++i)
		{
			str += " :: ";
			str +=  (m_wallUnits[i]==null)?CONST_PARTY_MEMBER_NOT_EXIST:m_wallUnits[i].UserUnitId.ToString();
		}
		return str;
	}
	/// <summary>
	/// 壁ユニットのリストを初期化する
	/// </summary>
	public	void ClearWallUnitList()
	{
		// Replaces the array, so an array taken earlier from GetWallUnitArray no longer reflects
		// the party; the party list is not refreshed.
		m_wallUnits = new UserUnitListData[OokamiConst.CNT_PARTY_WALL_LENGTH];
	}
	/// <summary>
	/// リーダーのデータを取得する
	/// </summary>
	/// <returns>The leader unit.</returns>
	public	UserUnitListData GetLeaderUnit()
	{
		return m_leader;
	}
	/// <summary>
	/// 壁ユニットの配列を取得する
	/// </summary>
	/// <returns>The wall unit array.</returns>
	public	UserUnitListData[] GetWallUnitArray()
	{
		// Returns the live array, so writes through it change the party without refreshing the
		// party list.
		return m_wallUnits;
	}
	/// <summary>
	/// 壁ユニットのリストを取得
	/// </summary>
	/// <returns>The wall unit list.</returns>
	public	List<UserUnitListData> GetWallUnitList()
	{
		List<UserUnitListData> list = new List<UserUnitListData>();
		foreach (UserUnitListData data in m_wallUnits)
		{
			if (data==null)
			{
				continue;
			}
			list.Add(data);
		}
		return list;
	}

    /// <summary>
    /// 先に詰めたリストを生成
    /// </summary>
    public void ResetBulletIndex()
    {
        // Moves the filled bullet slots to the front in their current order and leaves the nulls
        // after them: [null, A, null, B] becomes [A, B, null, null].
        UserUnitListData[] _new = new UserUnitListData[m_bulletUnits.Length];
        int cnt = 0;
        foreach (UserUnitListData data in m_bulletUnits)
        {
            if (data == null) continue;
            _new[cnt] = data;
            ++cnt;
        }
        m_bulletUnits = _new;
    }

    /// <summary>
    /// 砲弾ユニットを登録する
    /// forceがtrueなら既存のユニットを上書きします
    /// </summary>
    /// <returns><c>true</c>, if bullet unit was set, <c>false</c> otherwise.</returns>
    /// <param name="data">Data.</param>
    /// <param name="index">Index.</param>
    public	bool SetBulletUnit(UserUnitListData data, int index,bool force = false)
	{
		// -10 means append: the slots are compacted and the unit goes into the first empty slot
		// after them. When every slot is full, the index equals the array length and the recursive
		// call returns false. The recursive call is not forced, so the duplicate check still
		// applies.
		if (index == -10)
		{
            ResetBulletIndex();
			return SetBulletUnit(data, GetBulletUnitList().Count);
		}
		if (0 > index || this.m_bulletUnits.Length <= index)
		{
			return false;
		}
        // Outside the tutorial, a unit whose user unit id is already in any bullet slot, including
        // the target slot, is rejected. Passing force, or a null data, skips this check.
        if(!force)
		{
        	//発射リストのチェック
        	for (int i = 0; i < this.m_bulletUnits.Length && data != null; ++i)
        	{
				if (this.m_bulletUnits[i] == null) { continue; }

				if (m_bulletUnits[i].UserUnitId == data.UserUnitId
					&& !SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial)
				{
					return false;	
				}                   
        	}
		}
		m_bulletUnits[index] = data;

        // 砲弾ユニットを保持するので、パーティリストを更新
		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UpdatePartyList();
        
		return true;
	}
	/// <summary>
	/// 砲弾ユニットのリストを初期化する
	/// </summary>
	public	void ClearBulletUnitList()
	{
		m_bulletUnits = new UserUnitListData[OokamiConst.CNT_PARTY_BULLET_LENGTH];
	}



	/// <summary>
	/// 砲弾ユニットの配列を取得する
	/// </summary>
	/// <returns>The bullet unit array.</returns>
	public	UserUnitListData[] GetBulletUnitArray()
	{
		return m_bulletUnits;
	}
	/// <summary>
	/// 砲弾ユニットのリストを取得
	/// </summary>
	/// <returns>The bullet unit list.</returns>
	public	List<UserUnitListData> GetBulletUnitList()
	{
		List<UserUnitListData> list = new List<UserUnitListData>();
		foreach (UserUnitListData data in m_bulletUnits)
		{
			if (data==null)
			{
				continue;
			}
			list.Add(data);
		}
		return list;
	}

	/// <summary>
	/// A null leader clears the skill id and returns before the refresh, so callers that clear the
	/// leader must refresh the party list themselves, as RemoveUnit does.
	/// </summary>
	public	void SetLeader(UserUnitListData data)
	{
		m_leader = data;
		if (data == null) 
		{ 
			m_leaderSkillId = null;
			return; 
		}

		m_leaderSkillId = data.ActiveSkillId.ToString();
		// リーダーを保持するので、パーティリストを更新
		SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UpdatePartyList();
	}

	/// <summary>
	/// The leader's ActiveSkillId as text, or null once the leader is cleared or when the index
	/// constructor set the leader directly.
	/// </summary>
	public string LeaderSkillId
	{
		get{ return m_leaderSkillId;} 
	}

	public enum ePartyType
	{
		Leader,
		Wall,
		Bullet,

		None,
	}
    
	/// <summary>
	/// パーティのコストを取得する
	/// </summary>
	/// <returns>The cost.</returns>
	/// <param name="type">Type. 指定した場所のコストを返す</param>
	public	int	GetCost(ePartyType type)
	{
		// The Wall total also includes the leader's cost. For a leader costing 5 and walls costing
		// 3 and 4, Wall gives 12 and Leader gives 5; None gives 0.
		int sumCost = 0;

		switch (type)
		{
			case ePartyType.Leader:
				if (m_leader !=null)
				{
					sumCost = m_leader.MasterData.unit_cost;
				}
				break;
			case  ePartyType.Wall:
				//壁ユニット
				foreach (UserUnitListData data in m_wallUnits)
				{
					if (data ==null)
					{
						continue;
					}
					sumCost += data.MasterData.unit_cost;
				}
				
				if (m_leader!=null)
				{
					sumCost += m_leader.MasterData.unit_cost;
				}
				break;
			case ePartyType.Bullet:
				//砲弾ユニット
				foreach (UserUnitListData data in m_bulletUnits)
				{
					if (data ==null)
					{
						continue;
					}
					sumCost += data.MasterData.unit_cost;
				}
				break;
		}
		return sumCost;
	}
	/// <summary>
	/// 指定したユニットがどの種類か調べる
	/// </summary>
	/// <returns>The type.</returns>
	/// <param name="data">Data.</param>
	public	ePartyType	GetType(UserUnitListData data)
	{
		// Bullet slots are checked before the leader and the walls, so a unit that is both a
		// bullet and in another slot reports Bullet.
		if (data==null)
		{
			return ePartyType.None;
		}
		for (int i = 0; i < m_bulletUnits.Length; i++)
		{
			if ( m_bulletUnits[i] == null)
			{
				continue;
			}if (m_bulletUnits[i].UserUnitId == data.UserUnitId)
			{
				return ePartyType.Bullet;
			}
		}
		if (m_leader != null && data.UserUnitId == m_leader.UserUnitId)
		{
			return ePartyType.Leader;
		}
		
		for (int i = 0; i < m_wallUnits.Length; i++)
		{
			if (m_wallUnits[i] == null)
			{
				continue;
			}
			if (m_wallUnits[i].UserUnitId == data.UserUnitId)
			{
				return ePartyType.Wall;
			}
		}

		return ePartyType.None;
	}
	/// <summary>
	/// 指定したユニットを削除し、削除されたユニットの種類を返す
	/// </summary>
	/// <returns>The unit list.</returns>
	/// <param name="data">Data.</param>
	public	ePartyType  RemoveUnit(UserUnitListData data)
	{
		//リーダー一致
		if (m_leader!=null && data.UserUnitId == m_leader.UserUnitId)
		{
			// SetLeader(null) skips the refresh, hence the explicit call that follows.
			SetLeader(null);
			SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UpdatePartyList();
			return ePartyType.Leader;
		}
		
		//壁ユニット判定
		for (int i = 0; i < m_wallUnits.Length; ++i)
		{
			if (m_wallUnits[i]==null)
			{
				continue;
			}
			if (m_wallUnits[i].UserUnitId == data.UserUnitId)
			{
				m_wallUnits[i] = null;
				SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UpdatePartyList();
				return ePartyType.Wall;
			}
		}
		//発射ユニット判定
		for (int i = 0; i < m_bulletUnits.Length; ++i)
		{
			if (m_bulletUnits[i]==null)
			{
				continue;
			}
			if (m_bulletUnits[i].UserUnitId == data.UserUnitId)
			{
				m_bulletUnits[i] = null;
				SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UpdatePartyList();
				return ePartyType.Bullet;
			}
		}

        // パーティリストを更新
        SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().UpdatePartyList();
        
		// Reached only when no slot matched, yet the list is still refreshed. Each call removes at
		// most the first match, searched in the order leader, walls, bullets.
		return ePartyType.None;
	}

	/// <summary>
	/// 発射ユニットを削除する
	/// </summary>
	/// <returns><c>true</c>, if bullet unit was removed, <c>false</c> otherwise.</returns>
	/// <param name="data">Data.</param>
	public	bool  RemoveBulletUnit(UserUnitListData data)
	{
		// Unlike RemoveUnit, this method and RemoveWallUnit clear only the first matching slot and
		// do not refresh the party list; a null data returns false.
		if (data == null)
		{
			return false;
		}
		//発射ユニット判定
		for (int i = 0; i < m_bulletUnits.Length; ++i)
		{
			if (m_bulletUnits[i]==null)
			{
				continue;
			}
			if (m_bulletUnits[i].UserUnitId == data.UserUnitId)
			{
				m_bulletUnits[i] = null;
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// 壁ユニットを削除する
	/// </summary>
	/// <returns><c>true</c>, if wall unit was removed, <c>false</c> otherwise.</returns>
	/// <param name="data">Data.</param>
	public	bool  RemoveWallUnit(UserUnitListData data)
	{
		if (data == null)
		{
			return false;
		}
		//壁ユニット判定
		for (int i = 0; i < m_wallUnits.Length; ++i)
		{
			if (m_wallUnits[i]==null)
			{
				continue;
			}
			if (m_wallUnits[i].UserUnitId == data.UserUnitId)
			{
				m_wallUnits[i] = null;
				return true;
			}
		}
		return false;
	}
	/// <summary>
	/// Inclusive upper bound on the untrimmed length that SetPartyName accepts.
	/// </summary>
	public static readonly int CONST_PARTYNAME_LENGTH_MAX = 18;

	/// <summary>
	/// val must not be null, since it is trimmed first. Names that are only whitespace are
	/// rejected, but the length check counts surrounding spaces and the name is stored untrimmed: "
	/// ab  " has length 6, passes, and keeps its spaces.
	/// </summary>
	public bool SetPartyName(string val)
	{
		//文字数チェック 空白が入った場合スペースを消してチェック
		if (string.IsNullOrEmpty(val.Trim()))
		{
			return false;
		}

		if (val.Length > CONST_PARTYNAME_LENGTH_MAX)
		{
			return false;	
		}
		
		m_partyName = val;
		return true;
	}
	/// <summary>
	/// パーティの名前を取得
	/// </summary>
	/// <returns>The party name.</returns>
	public	string	GetPartyName()
	{
		// An empty or whitespace-only name is replaced, only in the returned value, by the default
		// format filled with m_index; m_partyName must not be null.
		if (string.IsNullOrEmpty(m_partyName.Trim()))
		{
			return string.Format(TextGetter.Get("Format_PartyDefault"),m_index);
		}
		return m_partyName;
	}
	/// <summary>
	/// 壁ユニットの持つパッシブスキルを返す
	/// </summary>
	/// <returns>The wall skills.</returns>
	public	List<int>	GetWallSkills()
	{
		// The leader's passive skill comes first, so the leader must be set; empty wall slots are
		// skipped.
		List<int> skillList = new List<int>();
		skillList.Add(m_leader.PassiveSkillId);
		for (int i = 0 ; i < m_wallUnits.Length ; ++i)
		{
			if (m_wallUnits[i]==null)
			{
				continue;
			}
			skillList.Add(m_wallUnits[i].PassiveSkillId);
		}
		return skillList;
	}
	/// <summary>
	/// ユニットが存在しているかを基本的に 0(存在しない)　1(壁にいる)　2(打出し) 3 全部
	/// </summary>
	/// <returns>The existence state.</returns>
	/// <param name="userUnitId">User unit identifier.</param>
	public	int	CheckExistUnit(int userUnitId)
	{
		// A leader match and a wall match share the value 1 and add it at most once, while a
		// bullet match adds 2, so results run from 0 to 3. A leader that is also a bullet gives 3.
		int  returnVal = 0;
		//リーダーの場合
		if (m_leader!=null 
			&& m_leader.UserUnitId == userUnitId)
		{
			returnVal++;
		}
		if (returnVal != 1)
		{
			//壁ユニットを判定
			for (int i = 0; i < m_wallUnits.Length; ++i)
			{
				if (m_wallUnits[i]==null)
				{
					continue;
				}
				if (m_wallUnits[i].UserUnitId == userUnitId)
				{
					returnVal++;
					break;
				}
			}
		}
		//砲弾ユニットのどれか一致する場合
		for (int i = 0 ; i < m_bulletUnits.Length; ++i)
		{
			if (m_bulletUnits[i]==null)
			{
				continue;
			}
			if (m_bulletUnits[i].UserUnitId == userUnitId)
			{
				returnVal += 2;
				break;
			}
		}
		return returnVal;
	}
	
	/// <summary>
	/// Returns null, not an empty list, when there is no leader; otherwise ids follow in the order
	/// leader, bullets, walls.
	/// </summary>
	public	List<int>	GetPartyAssignedMenberId()
	{
		if (m_leader==null)
		{
			return null;			
		}
		List<int>  returnVal = new List<int>();
		//リストに保存
		returnVal.Add(m_leader.UserUnitId);

		//砲弾ユニット
		List<UserUnitListData> bulletList = GetBulletUnitList();
		foreach( UserUnitListData  item in bulletList)
		{
			if (item==null)
			{
				continue;
			}
			returnVal.Add(item.UserUnitId);
		}

		//壁ユニット
		List<UserUnitListData> wallList = GetWallUnitList();
		foreach (UserUnitListData  item in wallList)
		{
			if (item==null)
			{
				continue;
			}
			returnVal.Add(item.UserUnitId);
		}
		return returnVal;
	}
#region extras
	/// <summary>
	/// 指定したIDと一致する確認する
	/// </summary>
	/// <returns><c>true</c>, if the user unit identifier is contained, <c>false</c> otherwise.</returns>
	/// <param name="userUnitId">User unit identifier.</param>
	public	bool ContainsUserUnitId(int userUnitId)
	{
		//リーダー
		if (m_leader!=null 
			&& userUnitId == m_leader.UserUnitId)
		{
			return true;
		}

		//壁ユニット
		for (int i = 0; i < m_wallUnits.Length; ++i)
		{
			if (m_wallUnits[i]==null)
			{
				continue;
			}
			if (m_wallUnits[i].UserUnitId == userUnitId)
			{
				return true;
			}
		}
		//砲弾ユニット
		for (int i = 0; i < m_bulletUnits.Length; ++i)
		{
			if (m_bulletUnits[i]==null)
			{
				continue;
			}
			if (m_bulletUnits[i].UserUnitId == userUnitId)
			{
				return true;
			}
		}

		return false;
	}
	/// <summary>
	///指定したUserUnitIdが壁ユニットに含まれているか
	/// </summary>
	/// <returns><c>true</c>, if user unit identifier was containsed wall, <c>false</c> otherwise.</returns>
	/// <param name="userUnitId">User unit identifier.</param>
	public bool ContainsWallUserUnitId(int userUnitId)
	{
		//リーダー
		if (m_leader!=null 
			&& userUnitId == m_leader.UserUnitId)
		{
			// The leader counts as a wall member in this check.
			return true;
		}

		//壁ユニット
		for (int i = 0; i < m_wallUnits.Length; ++i)
		{
			if (m_wallUnits[i]==null)
			{
				continue;
			}
			if (m_wallUnits[i].UserUnitId == userUnitId)
			{
				return true;
			}
		}

		return false;
	}
	/// <summary>
	/// 指定したユーザーユニットIDが射出ユニットに含まれているかどうか
	/// </summary>
	/// <returns><c>true</c>, if user unit identifier was containsed shot, <c>false</c> otherwise.</returns>
	/// <param name="userUnitId">User unit identifier.</param>
	public bool ContainsShotUserUnitId(int userUnitId)
	{
		//砲弾ユニット
		for (int i = 0; i < m_bulletUnits.Length; ++i)
		{
			if (m_bulletUnits[i]==null)
			{
				continue;
			}
			if (m_bulletUnits[i].UserUnitId == userUnitId)
			{
				return true;
			}
		}

		return false;
	}
	/// <summary>
	/// 指定したIDと一致する確認する
	/// </summary>
	/// <returns><c>true</c>, if the master unit identifier is contained, <c>false</c> otherwise.</returns>
	/// <param name="mstUnitId">Mst unit identifier.</param>
	public	bool ContainsMstUnitId(int mstUnitId)
	{
		//リーダー
		if (m_leader!=null 
			&& mstUnitId == m_leader.UnitId)
		{
			// Matches on master unit id, so two units of the same master unit both match, unlike
			// the user unit id checks above.
			return true;
		}

		//壁ユニット
		for (int i = 0; i < m_wallUnits.Length; ++i)
		{
			if (m_wallUnits[i]==null)
			{
				continue;
			}
			if (m_wallUnits[i].UnitId == mstUnitId)
			{
				return true;
			}
		}
		//砲弾ユニット
		for (int i = 0; i < m_bulletUnits.Length; ++i)
		{
			if (m_bulletUnits[i]==null)
			{
				continue;
			}
			if (m_bulletUnits[i].UnitId == mstUnitId)
			{
				return true;
			}
		}

		return false;
	}

	/// <summary>
	/// 指定したユニットがクラスに含まれているかどうか
	/// </summary>
	/// <returns><c>true</c>, if unit class identifier was containsed, <c>false</c> otherwise.</returns>
	/// <param name="id">Identifier.</param>
	public	bool ContainsUnitClassId(int id)
	{
		//リーダー
		if (m_leader!=null 
			&& id == m_leader.MasterData.unit_class_id)
		{
			return true;
		}

		//壁ユニット
		for (int i = 0; i < m_wallUnits.Length; ++i)
		{
			if (m_wallUnits[i]==null)
			{
				continue;
			}
			if (m_wallUnits[i].MasterData.unit_class_id == id)
			{
				return true;
			}
		}
		//砲弾ユニット
		for (int i = 0; i < m_bulletUnits.Length; ++i)
		{
			if (m_bulletUnits[i]==null)
			{
				continue;
			}
			if (m_bulletUnits[i].MasterData.unit_class_id == id)
			{
				return true;
			}
		}

		return false;
	}
	#endregion


	/// <summary>
	/// マスターユニットIDのディクショナリーを作成する
	/// </summary>
	/// <returns>The mst unit identifiler dic.</returns>
	public	Dictionary<int,UserUnitListData>	CreateMstUnitIdDic()
	{
		// Dictionary.Add throws on a repeated key, so two members that share a master unit id make
		// this method throw.
		Dictionary<int,UserUnitListData> dic = new Dictionary<int,UserUnitListData>();

		//リーダー
		if (m_leader!=null)
		{
			dic.Add(m_leader.UnitId,m_leader);
		}

		//壁ユニット
		for (int i = 0; i < m_wallUnits.Length; ++i)
		{
			UserUnitListData data = m_wallUnits[i];
			if (data!=null)
			{
				dic.Add(data.UnitId,data);
			}
		}
		//砲弾ユニット
		for (int i = 0; i < m_bulletUnits.Length; ++i)
		{
			UserUnitListData data = m_bulletUnits[i];
			if (data!=null)
			{
				dic.Add(data.UnitId,data);
			}
		}
		
		return dic;

	}


	/// <summary>
	/// ユニットを切り替えた際、パーティーの情報を更新
	/// </summary>
	public void Refresh()
	{
		// Swaps each member for the instance the player's data now holds under the same user unit
		// id. Each setter call below refreshes the party list again.
		MyUserData myData = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData();
		// リーダー用のデータ更新
		if (m_leader != null)
		{
			SetLeader(myData.GetUnit(m_leader.UserUnitId));
		}

		// 壁ユニット用のデータ更新
		UserUnitListData[] wallUnitArray = GetWallUnitArray();
		for(int i = 0; i < OokamiConst.CNT_PARTY_WALL_LENGTH; i++)
		{
			UserUnitListData data = wallUnitArray[i];
			if(data != null)
			{
				SetWallUnit(myData.GetUnit(data.UserUnitId), i);
			}
			else
			{
				SetWallUnit(null, i);
			}
		}

		// 弾ユニット用のデータ更新
		List<UserUnitListData> bulletList = GetBulletUnitList();
		// Bullets are rewritten with force from the compacted list, so filled slots move to the
		// front and slots from the list's count up to UserMaxShot are cleared. Indexes past the
		// bullet array make SetBulletUnit return false instead of throwing.
		for (int i = 0; i < myData.UserMaxShot; i++)
		{
            if (bulletList.Count <= i)
            {
                SetBulletUnit(null, i, true);
            }else
            {
                UserUnitListData data = bulletList[i];
                if (data != null)
                {
                    SetBulletUnit(myData.GetUnit(data.UserUnitId), i, true);
                }else
                {
                    SetBulletUnit(null, i, true);
                }
            }
		}
	}
}
