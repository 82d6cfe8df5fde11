/*
 * Preloads its own screen and the two detail screens and builds the container from GachaManager's
 * unit list on Start. It resumes the box opening each time the screen comes in and ignores the
 * return button until every box is open.
 */
using UnityEngine;

/// <summary>
/// ガチャ結果表示 (2401)：複数回ガチャで引いたユニット (GachaManager.GetUnitList) を箱から1体ずつ開けて並べる。
/// 新規の高レアは GachaResultDetailMenu へ行き、戻る ("ReturnFlag") と続きを開ける。ユニットをタップで詳細へ。
/// </summary>
public class GachaResultMenu : OokamiBaseMenu
{
	/// <summary>引いたユニットの箱と行</summary>
	[SerializeField]
	private GachaResulteItemContainer m_container;

	private void Awake()
	{
		SetScreenNo(SceneManager.eScreenState.GachaResultMenu);
		m_PreLoadList.Add(m_ScreenNo);
		m_PreLoadList.Add((int)SceneManager.eScreenState.GachaResultDetailMenu);
		m_PreLoadList.Add((int)SceneManager.eScreenState.UnitDetailMenu);
	}

	private void Start()
	{
		BaseMenuStart();
		m_container.count = GachaManager.GetUnitList.Count;
		StartCoroutine(m_container.Init(0, GachaManager.GetUnitList, OnTapUnit, null));
	}

	private void Update()
	{
		CheckSelfDelete();
	}

	public override void ScreenIn(OnComplete _callback)
	{
		base.ScreenIn(_callback);
		// 初回も詳細から戻った時も、まだ開けていない箱の演出を続ける
		m_container.OnScreenIn();
	}

	/// <summary>ガチャ画面へ戻る (全部開け終わってから)</summary>
	public void OnClickReturn()
	{
		if (!m_container.m_isAllEnd)
		{
			return;
		}
		OokamiSoundManager.PlaySeCancel();
		// During the tutorial the return goes to GachaMenu, otherwise to GachaMenu2.
		ScreenTransitions(SingletonMonoBehaviour<TutorialManager>.Instance.IsTutorial ? SceneManager.eScreenState.GachaMenu : SceneManager.eScreenState.GachaMenu2);
	}

	/// <summary>ユニット詳細へ (項目は UnitListGridItem)</summary>
	private void OnTapUnit(object param)
	{
		// The tapped item arrives as an object and must be a UnitListGridItem; its m_param is what
		// the detail screen receives.
		OnTransitionsUnitDetail(((UnitListGridItem)param).m_param);
	}
}
