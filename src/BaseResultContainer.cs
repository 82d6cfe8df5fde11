/*
 * Shows one kind of result reward as a grid of icons that appear one at a time. The caller sets
 * the count, list and listeners, then calls OnScreenIn to clear old icons. Each AnimtionStart call
 * then adds the next icon and raises OnEnd after its pop-in. Once every entry has an icon,
 * AnimtionStart raises OnEnd without waiting for an animation. Skip places all remaining icons at
 * once, and EnableTapAction makes icons pass their reward data to the long-tap listener.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// リザルトの獲得物コンテナ：一種類の獲得物のアイコンを、一つずつ演出しながら並べる
/// </summary>
public class BaseResultContainer : MonoBehaviour
{
	/// <summary>表示データ</summary>
	public struct stData
	{
		public string mst_id;	// マスタID
		public int num;			// 個数
		public bool isNew;		// 新規入手
		public object data;		// 獲得物（stResultReward）
	}

	private const int COLUMN = 5;				// 一行のアイコン数
	private const int ICON_SPACE = 120;			// アイコンの間隔
	private const int TITLE_HEIGHT = 50;		// 見出しの高さ
	private const float ANIMATION_TIME = 0.3f;	// 一つの演出時間

	[SerializeField]
	private UILabel m_NumLabel;			// 獲得数
	[SerializeField]
	private Transform m_Grid;			// アイコンの親
	[SerializeField]
	private LoadIcon m_IconPrefab;		// アイコン
	[SerializeField]
	private UILabel m_CountLabelPrefab;	// アイコンに付ける個数・NEW表示

	/// <summary>一つの演出が終わった</summary>
	public System.Action OnEnd;

	/// <summary>
	/// Each index in m_Icons matches the entry at the same index here, and OnTapIcon relies on
	/// that.
	/// </summary>
	private List<stData> m_List = new List<stData>();
	private List<GameObject> m_Icons = new List<GameObject>();
	private System.Action<object> m_LongTapListener;
	private bool m_IsPlaySe;
	private bool m_IsTapEnable;
	/// <summary>
	/// Set separately from m_List, so GetHeight follows the number given to SetNum rather than the
	/// list length.
	/// </summary>
	private int m_Num;

	public void SetNum(int num)
	{
		m_Num = num;
		m_NumLabel.text = num.ToString();
	}

	public void SetList(List<stData> list)
	{
		m_List = list;
	}

	public void SetLongTapListener(System.Action<object> func)
	{
		m_LongTapListener = func;
	}

	/// <summary>最初のコンテナだけ獲得SEを鳴らす</summary>
	public void SetPlaySeSkipFirst(bool isPlay)
	{
		m_IsPlaySe = isPlay;
	}

	/// <summary>見出しとアイコンの行を合わせた高さ</summary>
	public int GetHeight()
	{
		// Rounds up to whole rows. Seven items give (7 + 4) / 5 = 2 rows, for a height of 50 + 240
		// = 290, and zero items give a height of 50.
		int rows = (m_Num + COLUMN - 1) / COLUMN;
		return TITLE_HEIGHT + rows * ICON_SPACE;
	}

	/// <summary>画面に入った時：前回のアイコンを消す</summary>
	public void OnScreenIn()
	{
		foreach (GameObject icon in m_Icons)
		{
			Destroy(icon);
		}
		m_Icons.Clear();
		m_IsTapEnable = false;
	}

	/// <summary>
	/// 次のアイコンを演出つきで出す。演出が終わるとOnEnd. After Skip the icon is already there,
	/// so OnEnd comes without waiting.
	/// </summary>
	public void AnimtionStart()
	{
		float wait = 0f;
		// Icons are created in list order, so m_Icons.Count is the index of the next entry to
		// show.
		if (m_Icons.Count < m_List.Count)
		{
			GameObject icon = CreateIcon(m_Icons.Count);
			// Starts at zero scale so the tween grows the icon to full size over ANIMATION_TIME.
			icon.transform.localScale = Vector3.zero;
			TweenScale.Begin(icon, ANIMATION_TIME, Vector3.one);
			if (m_IsPlaySe)
			{
				OokamiSoundManager.PlaySeOneShot(eSeId.MyPage_Result_Open_Tresure);
			}
			wait = ANIMATION_TIME;
		}
		StartCoroutine(WaitAnimation(wait));
	}

	private IEnumerator WaitAnimation(float wait)
	{
		yield return new WaitForSeconds(wait);
		if (OnEnd != null)
		{
			OnEnd();
		}
	}

	/// <summary>残りのアイコンを演出なしで全部出す</summary>
	public void Skip()
	{
		for (int i = 0; i < m_Icons.Count; i++)
		{
			// Snaps icons that may still be growing to full size.
			m_Icons[i].transform.localScale = Vector3.one;
		}
		while (m_Icons.Count < m_List.Count)
		{
			CreateIcon(m_Icons.Count);
		}
	}

	/// <summary>アイコンのタップを受け付ける</summary>
	public void EnableTapAction()
	{
		m_IsTapEnable = true;
		foreach (GameObject icon in m_Icons)
		{
			UIEventListener.Get(icon).onClick = OnTapIcon;
		}
	}

	private void OnTapIcon(GameObject icon)
	{
		int index = m_Icons.IndexOf(icon);
		// IndexOf returns -1 for an object not in m_Icons, which the index check excludes.
		if (m_IsTapEnable && index >= 0 && m_LongTapListener != null)
		{
			m_LongTapListener(m_List[index].data);
		}
	}

	private GameObject CreateIcon(int index)
	{
		stData data = m_List[index];
		GameObject icon = NGUITools.AddChild(m_Grid.gameObject, m_IconPrefab.gameObject);
		// Row-major layout: index 7 goes to column 2, row 1, at (240, -120).
		icon.transform.localPosition = new Vector3((index % COLUMN) * ICON_SPACE, -(index / COLUMN) * ICON_SPACE, 0f);
		if (data.data is stResultReward)
		{
			stResultReward reward = (stResultReward)data.data;
			icon.GetComponent<LoadIcon>().SetIconSprite(reward.cd, reward.id, reward.slotCd);
		}
		UILabel count = NGUITools.AddChild(icon, m_CountLabelPrefab.gameObject).GetComponent<UILabel>();
		// For example, a new entry with num 3 reads "NEW ×3".
		count.text = (data.isNew ? "NEW " : string.Empty) + "×" + data.num;
		// EnableTapAction only hooks icons that exist when it runs, so icons created afterwards
		// get the handler here.
		if (m_IsTapEnable)
		{
			UIEventListener.Get(icon).onClick = OnTapIcon;
		}
		m_Icons.Add(icon);
		return icon;
	}
}
