/*
 * Runs the quest time limit and draws it as number sprites. StartInit loads the limit and continue
 * bonus from save data or API data, then resets flags and visuals; StartCountDwon must follow,
 * because Init clears the countdown flag. Each frame Update lowers the time by frame time scaled
 * by the quest speed, clamps it at zero and raises the time-up flag. From 10 seconds down the
 * digit tweens start, and from 5 seconds the sound pitch rises and the scale animation plays.
 * ContinueInit adds the continue bonus and resets again.
 */
using UnityEngine;
using System.Globalization;

public class TimeUpManager : SingletonMonoBehaviour<TimeUpManager>
{
	[SerializeField]
	public GameObject ParentQuestTime;	//	クエスト中の「制限時間」を表示する親

	[SerializeField]
	private UISprite time00000;		//	制限時間の表示スプライト（数値がでかい方）

	[SerializeField]
	private UISprite time0000;		//	制限時間の表示スプライト（数値がでかい方）

	[SerializeField]
	private UISprite time000;

	[SerializeField]
	private UISprite time00;		//	制限時間の小数点以下、一桁目

	[SerializeField]
	private UISprite time0;

	[SerializeField]
	private UISprite dot;	//	制限時間の表示スプライト（小数点表示の「．」）
	
	[SerializeField]
	private TweenColor[] tcTimeSprits = new TweenColor[]{};	//	10秒前になったら激しくTweenColorを動作させるスプライト群

	[SerializeField]
	private Animator scaleAnim;	//	残数時間の縮小と震えのアニメーション

	/// <summary>
	/// Replaced in Start by the animator's x position; each draw resets to it and shifts right by
	/// 20 once the time reaches 100.
	/// </summary>
	private float baseTimeSpriteX = 31.3f;

	public bool m_isTimeUp; 		//	時間切れしたかどうフラグ
	public bool m_isCountDown; 			//	制限時間を減らすかどうフラグ

	public float m_QuestTime; 		//	クエスト制限時間
	public float m_addContinueTime;	//	コンティニューした時に加算する時間

	/// <summary>
	/// A quest with both the limit and the continue bonus at zero never shows or runs the timer.
	/// </summary>
	public bool m_isTimeUpShow
	{
		get
		{
			if(m_QuestTime > 0 || m_addContinueTime > 0)
			{
				return true;
			}
			else
			{
				return false;
			}
		}
	}

	private bool isFirstTweenEnabled; 
	private bool isSecondTweenEnabled;
	
	/// <summary>
	/// Lets the pitch rise only once per entry into the last 5 seconds; it is set back to true
	/// while the time is between 5 and 10.
	/// </summary>
	private bool isChangePitch = true;
	
	private float m_countDwonSpeed = 1f / 60f;

	public UnitGaugeBoss bossGauge;

	private int cnt;

	private void Start()
	{
		baseTimeSpriteX = scaleAnim.transform.GetPosX();
	}
	/// <summary>
	/// クエスト開始時に時間切れフラグの初期化
	/// </summary>
	public void Init()
	{
		m_isTimeUp = false;
		m_isCountDown = false;
		ParentQuestTime.SetActive(false);
		
		isFirstTweenEnabled = false;
		isSecondTweenEnabled = false;
		
		// sprite変更
		InitNumSpr();
		
		SoundManager.PitchChange(1);
		
		ParentQuestTime.layer = LayerMask.NameToLayer("Convert3DCamera");
		
		// Only direct children get the layer; deeper descendants keep theirs.
		for(int i = 0; i < ParentQuestTime.transform.childCount; i++)
		{
			ParentQuestTime.transform.GetChild(i).gameObject.layer = LayerMask.NameToLayer("Convert3DCamera");
		}
	}
	
	public void StartInit()
	{
		SetData();
		Init();
	}
	
	public void ContinueInit()
	{
		// After a time-up the time is 0, so a bonus of 30 leaves exactly 30.
		m_QuestTime += m_addContinueTime;
		
		Init();
	}
	
	public void SetData(float addTime = 0)
	{
		// A positive amount extends the current time; zero or less reloads both values,
		// overwriting them.
		if(addTime > 0)
		{
			m_QuestTime += addTime;
		}
		else
		{
			if(SingletonMonoBehaviour<QuestMain>.Instance.FlagSave)
			{
				m_QuestTime = SingletonMonoBehaviour<QuestMain>.Instance.Save.QuestTime;
				m_addContinueTime = SingletonMonoBehaviour<QuestMain>.Instance.Save.AddContinueTime;
			}
			else
			{
				m_QuestTime = SingletonMonoBehaviour<QuestMain>.Instance.ApiData.m_limit_time;
				m_addContinueTime = SingletonMonoBehaviour<QuestMain>.Instance.ApiData.m_add_continue_time;
			}
		}
	}


	/// <summary>
	/// クエスト開始
	/// </summary>
	public void StartCountDwon()
	{
		if(!m_isTimeUpShow)
		{
			return;
		}
		
		if(!ParentQuestTime.activeSelf)
		{
			ParentQuestTime.SetActive(true);
		}
		SingletonMonoBehaviour<QuestMain>.Instance.ChangeComboActive(false);
		m_isCountDown = true;
	}

	/// <summary>
	/// 時間をストップさせる
	/// </summary>
	public void StopCountDown()
	{
		m_isCountDown = false;
	}

	private void Update()
	{
		if(m_isTimeUp || !m_isCountDown || !m_isTimeUpShow)
		{
			return;
		}
		
		TimeUpCheck();
	}

	private void TimeUpCheck()
	{
		// nullチェック
		if(bossGauge == null)
		{
			// The search runs only while no gauge is found; the timer then follows the gauge
			// position every frame.
			bossGauge = FindObjectOfType<UnitGaugeBoss>();
		}

		if (bossGauge != null)
		{
			transform.position = bossGauge.transform.position;
		}

		m_QuestTime -= TimeManager.deltaTime * SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode);
					
		if(m_QuestTime <= 0)
		{
			//	タイムアップ！！！
			m_isTimeUp = true;
			// Clamping keeps the drawn digits at zero, and InitNumSpr stops the warning tweens and
			// animation.
			m_QuestTime = 0;
			InitNumSpr();
		}
		
		TimeDrawUpdate();
	}
	
	private void TimeDrawUpdate()
	{
		scaleAnim.transform.SetPosX(baseTimeSpriteX);

		if (m_QuestTime >= 100)
		{
			scaleAnim.transform.SetPosX(baseTimeSpriteX + 20);
		}
		
		// Digits count from the right of the integer part: for 123.45 the string is "123", so
		// figure 3 gives offset 0 and digit 1, figure 1 gives offset 2 and digit 3.
		SetFigure(3, m_QuestTime, time00000);
		SetFigure(2, m_QuestTime, time0000);
		SetFigure(1, m_QuestTime, time000);

		// For 12.34, 123 % 10 gives 3 and 1234 % 10 gives 4.
		NumberSpriteSet(time00, (int)(m_QuestTime * 10) % 10);
		NumberSpriteSet(time0, (int)(m_QuestTime * 100) % 10);

		if(5 < m_QuestTime && m_QuestTime <= 10.0f)
		{
			if(!isFirstTweenEnabled)
			{
				isFirstTweenEnabled = true;
				
				for(int i=0; i < tcTimeSprits.Length; i++)
				{
					tcTimeSprits[i].enabled = true;
				}

				time0000.gameObject.SetActive(false);
			}

			isChangePitch = true;
		}
		else
		if(m_QuestTime <= 5.0f)
		{
			if(isChangePitch)
			{
				isChangePitch = false;
				SoundManager.PitchChange(1.3f);
			}

			if(!isSecondTweenEnabled)
			{
				isSecondTweenEnabled = true;
				
				for(int i=0; i<tcTimeSprits.Length; i++)
				{
					tcTimeSprits[i].enabled = true;
				}

				time0000.gameObject.SetActive(false);
				scaleAnim.enabled = true;
			}
		}
	}

	/// <summary>
	/// 数値から指定の位置の数字を取得
	/// </summary>
	/// <param name="figure">何桁目か（1の位なら「1」）</param>
	/// <param name="sp">数字表示のスプライトを指定する</param>
	private void SetFigure(int figure, float num, UISprite sp)
	{
		if(num < 0)
		{
			sp.gameObject.SetActive(false);
			return;
		}

		// The invariant culture keeps '.' as the separator that Split relies on.
		string[] str = num.ToString(CultureInfo.InvariantCulture).Split('.');
		
		int offset = (str[0].Length - (figure));

		if(offset < 0)
		{
			sp.gameObject.SetActive(false);
		}
		else
		{
			sp.gameObject.SetActive(true);
			NumberSpriteSet(sp, int.Parse(str[0].Substring(offset, 1)));
		}
	}
	
	/// <summary>
	/// 数値を入れるとスプライトを変更
	/// </summary>
	/// <param name="sp">数字表示のスプライトを指定する</param>
	/// <param name="num">0～9の数字</param>
	private void NumberSpriteSet(UISprite sp, int num)
	{
		// The sprite set stores zero under suffix 10, while digits 1 to 9 use 01 to 09.
		if(num == 0)
		{
			sp.spriteName = "guildbattle_other_timenumber10";
		}
		else
		{		
			sp.spriteName = "guildbattle_other_timenumber0" + num;
		}
	}
	
	private void InitNumSpr()
	{
		scaleAnim.enabled = false;
		for(int i=0; i<tcTimeSprits.Length; i++)
		{
			tcTimeSprits[i].enabled = false;
		}

		time0000.gameObject.SetActive(true);
		
		time0000.color = Color.white;
		time0000.gameObject.transform.localScale = new Vector3(1, 1, 1);
		
		time000.color = Color.white;
		time000.gameObject.transform.localScale = new Vector3(1, 1, 1);
		
		time00.color = Color.white;
		// The decimal digits and the dot use a narrower 0.8 x-scale than the whole-number digits.
		time00.gameObject.transform.localScale = new Vector3(0.8f, 1, 1);
		
		time0.color = Color.white;
		time0.gameObject.transform.localScale = new Vector3(0.8f, 1, 1);
		
		dot.color = Color.white;
		dot.gameObject.transform.localScale = new Vector3(0.8f, 1, 1);
	}
}
