/*
 * Polls the server for guild battle activity at an interval once OnStart is called. Update waits
 * until GuildBattleManager's interval has passed since m_fStartTime, then Run sends one request,
 * and m_isRun blocks further requests until Callback runs. Callback restarts the timer and passes
 * a successful result to UpdateActivity. OnHalt stops polling; OnForceUpdate makes the next frame
 * poll at once.
 */
using UnityEngine;

public class GuildBattleActivity : MonoBehaviour {
	const float RUN_CHECK_TIME = 2f; // 実行間隔
	bool m_isStart;
	bool m_isRun;
	float m_fStartTime;
	NetworkAPI_BattleActivity m_BattleActivityApi;

	// Use this for initialization
	void Start () {
		m_BattleActivityApi = new NetworkAPI_BattleActivity ();
	}
	
	// Update is called once per frame
	void Update () {

		// Keeps at most one request in flight and does nothing before OnStart.
		if (m_isRun || !m_isStart) {
			return;
		}
        if (SingletonMonoBehaviour<GuildBattleManager>.Instance.GetConectIntervalTime() <= TimeManager.realtimeSinceStartup - m_fStartTime) {
            Run();
        }
	}

	void Run(){
		m_isRun = true;

        // When the battle state value is 11, the enemy guild id is sent as well.
        if (SingletonMonoBehaviour<GuildBattleManager>.Instance.GetBattleCd() != 11) {
            m_BattleActivityApi.Run(
                SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId(),
                (long)GuildDataManager.GetGuildBattleRoomId(),
                SingletonMonoBehaviour<GuildBattleManager>.Instance.GetLastLogTimeStamp(),
				SingletonMonoBehaviour<GuildBattleManager>.Instance.GetLastChatId(),
				false,
				false,
                Callback
            );
        } else {
            m_BattleActivityApi.Run (
                SingletonMonoBehaviour<GuildBattleManager>.Instance.GetMyGuildId(),
                SingletonMonoBehaviour<GuildBattleManager>.Instance.GetEnemyGuildId(),
                (long)GuildDataManager.GetGuildBattleRoomId(),
                SingletonMonoBehaviour<GuildBattleManager>.Instance.GetLastLogTimeStamp(),
				SingletonMonoBehaviour<GuildBattleManager>.Instance.GetLastChatId(),
				false,
				false,
                Callback
            );
        }
	}

	void Callback(NetworkAPI_Base api){
		try {
			m_isRun = false;
			// The timer restarts on each reply, error or not, so the interval counts from the
			// reply, not the send.
			m_fStartTime = TimeManager.realtimeSinceStartup;

			if(api.IsError() ){
				return;
			}
            SingletonMonoBehaviour<GuildBattleManager>.Instance.UpdateActivity(m_BattleActivityApi.responce.GetResult());
		} catch {
			m_isRun = false;
			m_fStartTime = TimeManager.realtimeSinceStartup;
		}
	}

	public void OnStart(){

		m_isStart = true;

		m_fStartTime = TimeManager.realtimeSinceStartup;
	}

	public void OnHalt(){

		m_isStart = false;
		m_isRun = false;
	}

    public void OnForceUpdate() {
        if (!m_isRun) {            
			// Backdating by one interval makes the next Update's check pass, e.g. interval 5 at
			// time 100 gives 95.
			m_fStartTime = TimeManager.realtimeSinceStartup - SingletonMonoBehaviour<GuildBattleManager>.Instance.GetConectIntervalTime();
        }
    }
}
