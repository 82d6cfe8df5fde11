/*
 * Loads the guild job master table from a JSON array, storing each entry keyed by its guild_job_cd
 * as a string. ToArrayUseData resolves the guild's current job list from GuildDataManager into
 * master entries, keeping that list's order.
 */
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

public class MasterGuildJob : MasterBase<MasterGuildJob, MasterGuildJob.Data>
{
	protected override string makeFullPath(string fileName)
	{
		return OokamiPathMaker.GetMasterDataPath() + fileName;
	}


	protected override bool onParse(string json)
	{
		// The JSON root must be an array, and every element must be an object for the Data
		// constructor.
		List<object> list = Json.Deserialize(json) as List<object>;
		for (int i = 0; i < list.Count; i++)
		{
			Data data = new Data(list[i] as Dictionary<string, object>);
			// The key is the code's decimal text, which is also what ToArrayUseData passes to Get.
			m_Dic.Add(data.m_nGuildJobCd.ToString(), data);
		}

		return true;
	}

	public static Data[] ToArrayUseData()
	{
		List<Data> data_list = new List<Data>();

		List<GuildJobData> job_data_list = GuildDataManager.GetGuildJobDataList();
		for (int i = 0; i  < job_data_list.Count ; i++ )
		{
			// Each code goes through Get, so what a missing code yields depends on MasterBase.Get.
			data_list.Add(Get(job_data_list[i].m_nGuildJobCd.ToString()));
		}

		return data_list.ToArray();
	}
	public class Data
	{
		public int m_nGuildJobCd { get; private set; }

		public long m_lActionTime { get; private set; }

		public long m_lExecTime { get; private set; }

		public long m_nEffect { get; private set; }

		public string m_strJobName { get; private set; }

		public string m_strDescription { get; private set; }

		private Data()
		{

		}

		public Data(Dictionary<string, object> dic)
		{
			m_nGuildJobCd = DataGetter.GetDictDataIntZ(dic, "guild_job_cd");
			m_lActionTime = DataGetter.GetDictData<long>(dic, "action_time");
			m_lExecTime = DataGetter.GetDictData<long>(dic, "exec_time");
			m_nEffect = DataGetter.GetDictData<long>(dic, "effect");
			m_strJobName = DataGetter.GetDictData<string>(dic, "job_name");
			m_strDescription = DataGetter.GetDictData<string>(dic, "description");
		}
	}
}
