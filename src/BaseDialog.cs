/*
 * Base for popup dialogs. It holds the window, the background, the callback and the open/close
 * animation. Each frame, Update advances the animation while it runs: after the delay, the window
 * scale moves between zero and one and the background alpha moves toward a target over the
 * duration. Show picks the target alpha from the current screen, clears the close flag and starts
 * opening. Close sets the flag and runs the same animation in reverse, then destroys the object at
 * the end. Subclasses override Init to read stDialogEntity and OnUpdate for per-frame work.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// ポップアップ基礎クラス
/// </summary>
public class BaseDialog : BasePopup
{

    #region 変数

    [SerializeField]
    protected UIWidget window = null;
    [SerializeField]
    protected UISprite bg = null;

    protected eTextAnchor m_anchor;

    private Vector3 from;
    private Vector3 to;

    protected DialogCallback callback;

    protected float delay;

    #endregion 変数

    #region 構造体

    /// <summary>
    /// ダイアログ生成用のデータの格納クラス
    /// </summary>
    public class stDialogEntity
    {
        public string title;
        public string message;
        public string leftBtn;
        public string rightBtn;
        public string centerBtn;
        public DialogCallback btnFunc = null;
        public DialogCallbackEx exFunc = null;
        public object exParam = null;
        public eBtnType btnType = eBtnType.None;

        /// <summary>
        /// Dicitonaryからインスタンスを生成
        /// </summary>
        /// <param name="param"></param>
        /// <returns></returns>
        public static stDialogEntity GetInstance( Dictionary<string, object> param )
        {
            // Every key must be present, or the dictionary indexer throws. dlg_type must be a
            // numeric string, because int.Parse throws on null or on non-numeric text.
            return new stDialogEntity
            {
                title      = param[ "dlg_title" ] as string,
                message    = param[ "dlg_msg" ] as string,
                leftBtn    = param[ "dlg_btn_left" ] as string,
                rightBtn   = param[ "dlg_btn_right" ] as string,
                centerBtn  = param[ "dlg_btn_center" ] as string,
                btnType    = ( eBtnType )( int.Parse( param[ "dlg_type" ] as string ) ),
            };
        }
    }

    #endregion

    #region enum

    /// <summary>
    /// ボタンのタイプ
    /// </summary>
    public enum eBtnType
    {
        None = 0, // ※ボタンなし
        OnlyOk,
        OkNg,
        ThreeBtn, // OK, NO, OK＆NO
    }

    /// <summary>
    /// OnClick でコールバックへ渡すボタン番号（ボタンの並び 0:左 1:真ん中 2:右 に合わせる）
    /// </summary>
    public enum BTN
    {
        LEFT = 0,       // 左
        CENTER,         // 真ん中
        RIGHT,          // 右
        /// <summary>
        /// CLOSE and OK are aliases, so handlers receive 1 and 2 for them.
        /// </summary>
        CLOSE = CENTER, // 閉じる（真ん中）
        OK = RIGHT,     // 決定（右）
    }

    /// <summary>
    /// テキストのアンカー（位置）
    /// </summary>
    public enum eTextAnchor
    {
        Left = 0, // 左
        Center,   // 中央
        Right     // 右
    }

    #endregion enum

    /// <summary>
    /// This is the background alpha once the dialog is fully open.
    /// </summary>
    private float result_alpha = 0.5f;
    #region 基礎

    void Start()
    {
        if( bg != null )
        {
            // The background starts invisible until the open animation fades it in.
            bg.alpha = 0;
        }

    }

    /// <summary>
    /// 文字列を出力する際の位置設定
    /// </summary>
    /// <param name="anchor"></param>
    public virtual void SetAnchor( eTextAnchor anchor )
    {
        m_anchor = anchor;
    }

    /// <summary>
    /// 開くアニメーションを始めるまでの時間
    /// </summary>
    public void SetDelay( float delay )
    {
        this.delay = delay;
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public virtual void Init( stDialogEntity param )
    {
    }

    void Update()
    {
        if( AnimationRunning )
        {
            // The animation steps only while it runs, but OnUpdate is called every frame.
            float deltaTime = TimeManager.deltaTime;
            DialogAnimation( deltaTime );
        } 

        OnUpdate();
    }

    /// <summary>
    /// 更新
    /// </summary>
    protected virtual void OnUpdate()
    {
    }

    /// <summary>
    /// ダイアログを表示
    /// </summary>
    /// <param name="code"></param>
    public override void Show( int code ){
        // The dimmer background of 0.8 is used on screens whose number divided by 1000 is 13, and
        // on screen 2714; everywhere else it is 0.5.
        if (SingletonMonoBehaviour<SceneManager>.isInstance &&
            (SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo() / 1000 == 13 ||
             SingletonMonoBehaviour<SceneManager>.Instance.m_CurrentScene.GetCurrentScreenNo() == 2714)) {
            result_alpha = 0.8f;
        } else {
            result_alpha = 0.5f;
        }
        this.code = code;
        gameObject.SetActive( true );
        closeFlg = false;
        SetFromTo();
        RunAnimation();
    }

    private void RunAnimation()
    {
        // The window snaps to its starting scale so that every run begins from a known state.
        window.gameObject.transform.localScale = from;
        AnimationRunning = true;
    }

    private void DialogAnimation( float deltaTime ){

        // The time counter includes the delay, so nothing moves until the delay has passed.
        time += deltaTime;
        if ( time < delay )
        {
            return;
        }

        Vector3 diff = closeFlg ? from : to;

        if( duration <= time - delay )
        {
            time = 0;
            AnimationRunning = false;
            AnimationFinish = true;
            if( closeFlg ){
                // Closing ends by destroying the object, without setting a final scale.
                Destroy( gameObject );
            }
            else{
                window.transform.localScale = to;
                bg.alpha = result_alpha;
            }
            return;
        }

        // Each frame adds diff × deltaTime / duration, so the scale covers a full unit over the
        // duration. For example, with a duration of 0.25 and a frame of 0.05, the scale changes by
        // 0.2. On opening, the end branch snaps the scale to exactly one.
        window.transform.localScale += diff * ( closeFlg ? -deltaTime : deltaTime ) / duration;
        // The alpha changes linearly with the elapsed time after the delay, rising from 0 on open
        // and falling from result_alpha on close.
        bg.alpha = closeFlg ? result_alpha - result_alpha * ( time - delay ) / duration : result_alpha * ( time - delay ) / duration;

    }

    /// <summary>
    /// ポップアップを閉じる
    /// </summary>
    public override void Close()
    {
        closeFlg = true;
        SetFromTo();
        RunAnimation();
    }

    protected void SetFromTo()
    {
        from = closeFlg ? Vector3.one : Vector3.zero;
        to = closeFlg ? Vector3.zero : Vector3.one;
    }

    /// <summary>
    /// ボタンを押したときに発生するイベント
    /// </summary>
    /// <param name="index"></param>
    public void OnClick( int index )
    {
        // The callback returns true to close the dialog and false to keep it open. Without a
        // callback, a click does nothing.
        if( callback != null && callback( index ) )
        {
            // 閉じてよければ（falseだと消えない）
            MenuManager.Instance.ClosePopup( code );
        }
    }

    /// <summary>
    /// サイズの設定
    /// </summary>
    public virtual void SetSize( Vector2 size )
    {
        // The float size is truncated to ints.
        window.SetDimensions( ( int )size.x, (int)size.y );
    }

    #endregion 基礎

}
