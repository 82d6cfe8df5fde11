/*
 * Base for every screen a scene manages: it records the screen number, the position to restore
 * when the screen comes in, and the screen numbers it keeps alive alongside itself. A scene drives
 * it in a fixed order. StartPreActions runs PreviousInit and then PreActions, and the scene polls
 * IsPreActionEnd and IsPreActionSuccess until the callback sets them. The scene then calls
 * ScreenOut on the old screen and ScreenIn on this one, and InitializeEnable lifts the tap guard
 * last. Subclasses override the virtual hooks, whose base versions finish at once.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 画面（メニュー）の基底クラス
/// </summary>
public class BaseMenu : MonoBehaviour
{
	#region Define
	/// <summary>画面の出入り完了通知</summary>
	public delegate void OnComplete();

	/// <summary>遷移前処理（PreActions）の完了通知</summary>
	public delegate void PreActionFinish(bool isSuccess);

	/// <summary>表示枠の基準位置（ビットの組み合わせ）</summary>
	public enum eAnchorPoint
	{
		/// <summary>
		/// The values are bit flags tested with &amp; in BaseScene.AnchorAdditional. UI_CENTER is
		/// 0, so it sets no flag and gives no offset. A combined value such as 5 (UP_CENTER with
		/// UI_LEFT_MIDDLE) shifts both y and x.
		/// </summary>
		UI_CENTER = 0,
		UP_CENTER = 1,
		DOWN_CENTER = 2,
		UI_LEFT_MIDDLE = 4,
		UI_RIGHT_MIDDLE = 8,
	}
	#endregion

	#region Variable
	/// <summary>画面番号（SceneManager.eScreenState）</summary>
	public int m_ScreenNo = 0;

	/// <summary>この画面の表示中に破棄しない画面番号のリスト</summary>
	protected List<int> m_PreLoadList = new List<int>();

	/// <summary>生成時の位置</summary>
	protected Vector3 m_DefaultPos = Vector3.zero;

	/// <summary>画面のどこに寄せて置くか（SceneManager.GetDispArea で表示枠を求める）</summary>
	[SerializeField]
	protected eAnchorPoint m_PrefabAnchor = eAnchorPoint.UI_CENTER;

	/// <summary>遷移前処理の完了時に呼ぶ</summary>
	protected PreActionFinish m_PreActionCallback = null;

	/// <summary>
	/// Stays false until SetDefaultPos runs. BaseScene.CreateScreen calls it on each screen it
	/// creates, so BaseMenuStart falls back to the current local position only when nothing set one
	/// first.
	/// </summary>
	private bool m_isSetDefaultPos = false;
	/// <summary>
	/// Both flags start true, so a screen that never ran pre-actions reads as finished and
	/// successful. StartPreActions sets them false until the callback arrives.
	/// </summary>
	private bool m_isPreActionEnd = true;
	private bool m_isPreActionSuccess = true;
	#endregion

	public BaseMenu()
	{
		// Bound in the constructor so a subclass's PreActions can call m_PreActionCallback
		// directly. A replacement must still lead to OnPreActionFinish, or
		// BaseScene.ChangePageCoroutine keeps polling IsPreActionEnd forever.
		m_PreActionCallback = OnPreActionFinish;
	}

	#region MonoBehaviour
	protected virtual void OnEnable()
	{
	}
	#endregion

	#region Function
	protected void SetScreenNo(SceneManager.eScreenState screen)
	{
		m_ScreenNo = (int)screen;
	}

	protected void BaseMenuStart()
	{
		// Keeps a position already set by CreateScreen or a caller instead of overwriting it with
		// the position at Start.
		if (!m_isSetDefaultPos)
		{
			SetDefaultPos(transform.localPosition);
		}
		MenuStartInitialize();
	}

	/// <summary>画面の出入りで戻す位置</summary>
	public void SetDefaultPos(Vector3 pos)
	{
		m_DefaultPos = pos;
		m_isSetDefaultPos = true;
	}

	/// <summary>
	/// 表示中の画面でも、その画面の事前読み込みリストにも無く、自身の事前読み込みリストにも表示中の画面が無ければ自身を破棄する
	/// （ギルドバトルのマップとログのように、事前読み込みし合う画面は一緒に残る）
	/// </summary>
	protected void CheckSelfDelete()
	{
		BaseScene scene = SceneManager.Instance.m_CurrentScene;
		// 遷移中は表示中の画面が決まっていないので消さない
		if (scene == null || scene.IsTransitionAnimation())
		{
			return;
		}
		BaseMenu current = scene.GetCurrentMenu();
		// Self-delete is skipped when no screen is current, when this screen is current, or when
		// either screen lists the other in its pre-load list. For example, screen 5 survives while
		// screen 7 is shown if 5's list holds 7, or if 7's list holds 5.
		if (current == null || current == this || current.GetPreLoadScreenList().Contains(m_ScreenNo) || m_PreLoadList.Contains(current.m_ScreenNo))
		{
			return;
		}
		// Unregisters before destroying so the scene's lookup by screen number no longer finds
		// this screen, and a later ChangePage to it creates a fresh one.
		scene.RemoveLoadedMenu(this);
		Destroy(gameObject);
	}

	public List<int> GetPreLoadScreenList()
	{
		return m_PreLoadList;
	}

	/// <summary>
	/// 画面が表示されて操作できる状態になった時に呼ばれる（遷移中のタップガードを外す）
	/// </summary>
	public void InitializeEnable()
	{
		// Checks that the singleton exists first, so this can run where no MenuManager has been
		// created.
		if (SingletonMonoBehaviour<MenuManager>.isInstance)
		{
			MenuManager.Instance.CloseTapGuard();
		}
	}

	/// <summary>
	/// 遷移前処理を開始する。完了は IsPreActionEnd / IsPreActionSuccess で見る
	/// </summary>
	public void StartPreActions()
	{
		// Cleared before the hooks run because a synchronous PreActions, such as the base one,
		// calls the callback immediately and sets them again. Clearing them afterwards would leave
		// them stuck at false.
		m_isPreActionEnd = false;
		m_isPreActionSuccess = false;
		PreviousInit();
		PreActions();
	}

	public bool IsPreActionEnd()
	{
		return m_isPreActionEnd;
	}

	public bool IsPreActionSuccess()
	{
		return m_isPreActionSuccess;
	}

	private void OnPreActionFinish(bool isSuccess)
	{
		m_isPreActionSuccess = isSuccess;
		m_isPreActionEnd = true;
	}

	/// <summary>
	/// この画面から別の画面へ遷移する
	/// </summary>
	protected void ScreenTransitions(SceneManager.eScreenState screen, bool isHidden = true, bool isReload = false)
	{
		// Converts the enum to its int screen number and passes this screen's m_ScreenNo as the
		// source.
		SceneManager.Instance.ScreenTransitions(m_ScreenNo, (int)screen, isHidden, isReload);
	}

	/// <summary>
	/// この画面から部隊編成へ遷移する（ギルド情報を取り直してから）
	/// </summary>
	protected void CorpsOrganizationTransitions(bool isHidden = true, bool isReload = false)
	{
		SceneManager.Instance.CorpsOrganizationTransitions(m_ScreenNo, (int)SceneManager.eScreenState.GuildMenuCorpsOrganization, isHidden, isReload);
	}
	#endregion

	#region virtual
	/// <summary>Start時の初期化</summary>
	public virtual void MenuStartInitialize()
	{
	}

	/// <summary>表示前の初期化</summary>
	public virtual void PreviousInit()
	{
	}

	/// <summary>遷移前処理（通信など）。終わったら m_PreActionCallback を呼ぶ</summary>
	protected virtual void PreActions()
	{
		// The base version reports success at once, so a screen with no pre-action work
		// transitions without waiting.
		m_PreActionCallback(true);
	}

	/// <summary>
	/// 表示中でない画面からの遷移要求を、表示中の画面として受ける
	/// </summary>
	public virtual void OtherMenuCallScreenTransitions(int oldScreen, int newScreen, bool isHidden)
	{
		// oldScreen is ignored, and the request is forwarded as if this screen had made it, with
		// its own m_ScreenNo as the source. The reload variant below differs only by passing
		// isReload as true.
		ScreenTransitions((SceneManager.eScreenState)newScreen, isHidden);
	}

	/// <summary>
	/// 表示中でない画面からの、読み込み直し付きの遷移要求を、表示中の画面として受ける
	/// </summary>
	public virtual void OtherMenuCallScreenReloadTransitions(int oldScreen, int newScreen, bool isHidden)
	{
		ScreenTransitions((SceneManager.eScreenState)newScreen, isHidden, true);
	}

	public virtual void ScreenIn(OnComplete _callback)
	{
		// Puts the screen back at the position stored at creation before completing. The base
		// version completes synchronously, so ChangePageCoroutine's wait loop ends without
		// yielding a frame.
		transform.localPosition = m_DefaultPos;
		CompleteScreenInHandler(_callback);
	}

	public virtual void ScreenOut(OnComplete _callback)
	{
		CompleteScreenOutHandler(_callback);
	}

	protected virtual void CompleteScreenInHandler(OnComplete _callback)
	{
		// Null-checked because the callback is optional. ChangePageCoroutine always passes one and
		// waits on it, so an override that never calls it stalls the transition.
		if (_callback != null)
		{
			_callback();
		}
	}

	protected virtual void CompleteScreenOutHandler(OnComplete _callback)
	{
		if (_callback != null)
		{
			_callback();
		}
	}

	public virtual void DetachTitlebar()
	{
	}
	#endregion
}
