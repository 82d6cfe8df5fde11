/*
 * Holds one row of grid items inside a scrolling panel. Init hands the entries of an ArrayList to
 * the child items in order and hides any children left over. Every frame, Update runs a delegate.
 * When a scroll panel exists, that delegate checks at short intervals whether the background
 * widget is visible and shows or hides the icon root to match. PlayAnim slides the icons in from x
 * = 800 to 0 with an iTween value tween, and OnEnable finishes a slide that was cut off.
 * SizeChange widens the background and spreads the items out.
 */
using UnityEngine;
using System.Collections;
using System;

public class GridListItemContainer : BaseListItemContainer
{
	//伝達先に影響が出るのでキャメルケースは使わない
	//アイコン管理 await的なアニメーション管理
	[SerializeField] protected GameObject icons;
	//コンテナ
	[SerializeField] protected UIPanel scrollView;
	[SerializeField] protected UIWidget bg;

	//グリッドアイテム
	[SerializeField] private BaseGridItem[] m_childItems;
	[SerializeField] private UILabel[] m_label;
	
	/// <summary>
	/// The x offset the icon root starts from when the slide-in animation is set up.
	/// </summary>
	private const float CONST_ANIM_START_POS_X = 800;
	//アニメ中かどうか
	protected bool m_isAnimPlay;
	
	/// <summary>
	/// The visibility check runs at most once per this many seconds. m_CheckTime holds the time
	/// gathered since the last check.
	/// </summary>
	protected float m_fActiveJudgmentTime = 0.05f;
	private float m_CheckTime;

	private Action m_SetActiveFunc;
	
	private int m_listCnt;
	void Start()
	{		
		// The empty delegate goes in first, so Update always has something to call.
		m_SetActiveFunc = OnDummyFunc;
		m_isAnimPlay = false;
		//保険処理
		if(scrollView == null)
		{
			// If no panel is assigned, the parent's UIPanel is used. Without any panel, Update
			// never runs the visibility check.
			scrollView = transform.parent.gameObject.GetComponent<UIPanel>();
			
		}
		//Updateで実行する関数を設定する
		SetupUpdateFunc();
	}

	void Update()
	{
		m_SetActiveFunc();
	}
	
	void OnEnable()
	{
		//アイコン移動アニメ中に非アクティブになった場合、iTweenが止まるのでその処理
		if(m_isAnimPlay)
		{
			// iTween stops when the object goes inactive, so its completion callback never fires.
			// Calling it here puts the icons back at x = 0.
			iTween.Stop(gameObject);
			OnAnimComplete();
		}
	}

	protected virtual void SetupUpdateFunc()
	{
		if(scrollView != null)
		{
			m_SetActiveFunc = OnSetActive;
		}
		else
		{
			m_SetActiveFunc = OnDummyFunc;
		}
	}

	//CoroutineはIEnumerato型を返却する必要がある。
	public override IEnumerator Init(int index, object param, bool reinit = false)
	{
		// param must be an ArrayList. Its Count is saved for SizeChange to use later.
		System.Collections.ArrayList list = (System.Collections.ArrayList)param;
		
		m_listCnt = list.Count;
		
		if(icons != null)
		{
			var tmpActive = icons.gameObject.activeSelf;
			icons.SetActive(true);//アニメーションさせるときにアクティブにしないといけない
			icons.SetActive(tmpActive);
		}

		//ループ数をアイテム生成数にする。
		var n = 0;
		foreach (var item in m_childItems)
		{
			item.SetParentContainerIndex(index);
			item.SetTapAction(tapFunc, longTapFunc);
			// Children past the end of the list are hidden. For example, with five children and
			// three entries, children 3 and 4 are deactivated.
			if(n >= list.Count)
			{
				item.gameObject.SetActive(false);
				++n;
				continue;
			}
			item.Init(n, list[n], reinit);
			++n;
		}

		ClassExtension.SetPosX(icons.transform, ((m_isSetupAnim) ? CONST_ANIM_START_POS_X : 0));//データがない時や、アニメの必要のない時はここだけ処理
		// Any tween still running is stopped, so it cannot move the icons that now show new data.
		if(m_isAnimPlay)
		{
			m_isAnimPlay = false;
			iTween.Stop(gameObject);
		}

		// The timer starts above the threshold, so the first visibility check runs on the very
		// next frame after init ends.
		m_CheckTime = 1;
		yield return null;
	}

	private void OnDummyFunc()
	{
		//ダミー関数
	}
	
	private void OnSetActive()
	{
		// m_isInitEnd comes from the base class. No check runs until it is set.
		if(!m_isInitEnd) return;
		m_CheckTime += TimeManager.deltaTime;
		if(m_CheckTime >= m_fActiveJudgmentTime)
		{
			m_CheckTime = 0;
			// Example: with deltaTime 0.02, the timer goes 0.02, 0.04, 0.06, so the panel is
			// checked on the third frame and the timer resets.
			SetActive(scrollView.IsVisible(bg));
		}
	}
	
	public override void ChildInitDefalt()
	{
		for(var n = 0; n < m_childItems.Length; ++n)
		{
			m_childItems[n].InitDefault();
		}
	}

	//アクティブかどうか
	public override void SetActive(bool isActive)
	{
		icons.SetActive(isActive);
	}

	public BaseGridItem[] GetItems()
	{
		return m_childItems;
	}

	public override UIWidget GetPanel()
	{
		return bg;
	}
	
	/// <summary>
	/// アイテムリストをアニメーションさせます。
	/// </summary>
	/// <param name="delay">実行開始するまでの待機時間（秒）</param>
	public override bool PlayAnim(float delay)
	{
		// When no slide can play, the icons snap to x = 0 and false is returned, so callers do not
		// wait for this row.
		if (m_isSetupAnim == false || gameObject.activeSelf == false || icons.activeSelf == false)
		{
			OnAnimComplete();
			return false;
		}
	
		m_isAnimPlay = true;
		
		System.Collections.Hashtable ht = new System.Collections.Hashtable();
		// The tween runs rate from 1 to 0 over 0.7 s with easeOutExpo. OnAnimUpdate multiplies
		// rate by 800, so a rate of 0.5 puts the icons at x = 400. The callbacks are found by
		// method name, so these strings must match the method names.
		ht["from"] = 1f;
		ht["to"] = 0f;
		ht["time"] = 0.7f;
		ht["delay"] = delay;
		ht["onupdate"] = "OnAnimUpdate";
		ht["oncomplete"] = "OnAnimComplete";
		ht["easetype"] = iTween.EaseType.easeOutExpo;

		iTween.ValueTo(gameObject, ht);
		return true;
	}

	public override bool IsAnimPlaying()
	{
		return m_isAnimPlay;
	}

	private void OnAnimUpdate(float rate)
	{
		ClassExtension.SetPosX(icons.transform, CONST_ANIM_START_POS_X * rate);
	}

	private void OnAnimComplete()
	{
		m_isAnimPlay = false;
		ClassExtension.SetPosX(icons.transform, 0);
	}

	//牢屋石取りだけのための策
	public void SizeChange(int listCnt)
	{
		// The coroutine runs on MenuManager, so it is tied to that behaviour and not to this
		// object's active state.
		MenuManager.Instance.StartCoroutine(SizeChangeCoroutine(listCnt));
	}
	
	private IEnumerator SizeChangeCoroutine(int listCnt)
	{
			//幅を広げる
			bg.GetComponent<UIWidget>().SetRect(-585, -95, 585, 100);
			// One frame passes after the resize before the items are placed.
			yield return null;
		// When listCnt is 1, the items Init filled are centred 100 units apart. For example, three
		// items sit at -100, 0 and 100. If there are more than four items, or listCnt is not 1,
		// they start at -200 and step by 100, so five items run from -200 to 200.
		if(listCnt == 1)
		{
			if(m_listCnt == 1)
			{
				ClassExtension.SetPosX(m_childItems[0].transform, 0.0f);
			}
			else if(m_listCnt == 2)
			{
				ClassExtension.SetPosX(m_childItems[0].transform, -50.0f);
				ClassExtension.SetPosX(m_childItems[1].transform, 50.0f);
			}
			else if(m_listCnt == 3)
			{
				ClassExtension.SetPosX(m_childItems[0].transform, -100.0f);
				ClassExtension.SetPosX(m_childItems[1].transform, 0.0f);
				ClassExtension.SetPosX(m_childItems[2].transform, 100.0f);
			}
			else if(m_listCnt == 4)
			{
				ClassExtension.SetPosX(m_childItems[0].transform, -150.0f);
				ClassExtension.SetPosX(m_childItems[1].transform, -50.0f);
				ClassExtension.SetPosX(m_childItems[2].transform, 50.0f);
				ClassExtension.SetPosX(m_childItems[3].transform, 150.0f);
			}
			else
			{
				var basePosX = -200.0f;
				for(var n = 0; n < m_childItems.Length; ++n)
				{
					ClassExtension.SetPosX(m_childItems[n].transform, basePosX);
					basePosX += 100.0f;
				}
			}
		}
		else
		{
			var basePosX = -200.0f;
			for(var n = 0; n < m_childItems.Length; ++n)
			{
				ClassExtension.SetPosX(m_childItems[n].transform, basePosX);
				basePosX += 100.0f;
			}
		}
		
		
		// Every child is shrunk to 0.9 scale, including hidden ones.
		for(var n = 0; n < m_childItems.Length; ++n)
		{
			ClassExtension.SetScale(m_childItems[n].transform, 0.9f);
		}		
	}
}
