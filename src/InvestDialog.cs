/*
 * Lets the player choose, with a slider, how many points to invest in a garden object. Init sets
 * the button text, the callbacks and an optional message, and reads the target GardenObjectData
 * that the title and SliderInitialize depend on. SliderInitialize, run on enable, caps the amount
 * at the smaller of the player's Bp and the object's needed experience. SliderUpdate turns the
 * slider position into that amount and plays a rising or falling sound. OnClicInvest passes the
 * amount to the extra callback before closing through OnClick(1).
 */
using UnityEngine;

public class InvestDialog : SubDialog
{
    /// <summary>
    /// テキストの高さの違いを吸収するため
    /// </summary>
    private const int HEIGHT_TEXT_SIZE = 14;

    //===============
    // 変数宣言
    //===============
    [SerializeField]
    private UILabel m_LblValueNextExp = null;
    [SerializeField]
    private UILabel m_LblValueMinInvest = null;
    [SerializeField]
    private UILabel m_LblValueMaxInvest = null;
    [SerializeField]
    private UILabel m_LblValueCurrentInvest = null;
    [SerializeField]
    private UISlider m_PowerUpSlider = null;

    private int m_MaxInvestValue;
    private int m_InvestValue;
    private GardenObjectData m_GardenObjectData;
    DialogCallbackEx m_ExCallback;
    /// <summary>
    /// This holds the previous slider value, used only to pick the up or down sound.
    /// </summary>
    private float m_OldliderValue;

    //===============
    // 初期化処理
    //===============
    void OnEnable()
    {
        SliderInitialize();
    }

    protected override void OnUpdate()
    {
        base.OnUpdate();

        // 演出終了時にスライダーが残らないように0にしておく
        if( AnimationRunning == true)
        {
            // While the animation runs, the slider is forced back to 0 on every update.
            m_PowerUpSlider.value = 0;
            m_PowerUpSlider.ForceUpdate();
        }

    }


    /// <summary>
    /// 初期化（呼び出し元はここから）
    /// </summary>
    public override void Init( BaseDialog.stDialogEntity param )
    {
        lbCenter.text = param.centerBtn;
        callback = param.btnFunc;
        m_ExCallback = param.exFunc;

		if( param.message != null ) {
			lbMessage.text = param.message;
			lbMessage.gameObject.SetActive( true );

			// When a message is shown, the center and top layouts move up by HEIGHT_TEXT_SIZE, and
			// the message and button move down by the same amount.
			centerLayout.transform.localPosition = new Vector3( centerLayout.transform.localPosition.x , centerLayout.transform.localPosition.y + HEIGHT_TEXT_SIZE, centerLayout.transform.localPosition.z );
			topLayout.transform.localPosition = new Vector3( topLayout.transform.localPosition.x , topLayout.transform.localPosition.y + HEIGHT_TEXT_SIZE, topLayout.transform.localPosition.z );

			lbMessage.transform.localPosition = new Vector3(
				lbMessage.transform.localPosition.x,
				lbMessage.transform.localPosition.y - HEIGHT_TEXT_SIZE,
				lbMessage.transform.localPosition.z
			);

			btnCenter.transform.localPosition = new Vector3(
				btnCenter.transform.localPosition.x,
				btnCenter.transform.localPosition.y - HEIGHT_TEXT_SIZE,
				btnCenter.transform.localPosition.z
			);
		} else {
            lbMessage.gameObject.SetActive( false );
		}

        // exParam must be a GardenObjectData; otherwise this is null and the title line below
        // throws.
        m_GardenObjectData = param.exParam as GardenObjectData;
        OokamiUtil.SetLabelM(lbTitle, string.Format(TextGetter.Get("InvestPopup_Title"), m_GardenObjectData.m_Name));
    }

    /// <summary>表示サイズ変更</summary>
    public override void SetSize(Vector2 size) { }

    /// <summary>
    /// 閉じるボタン
    /// </summary>
    public void OnClickClose()
    {
        OokamiSoundManager.PlaySeCancel();
        // The close button reports index 0, while investing reports 1.
        OnClick(0);
    }

    /// <summary>
    /// 投資する
    /// </summary>
    public void OnClicInvest()
    {
        OokamiSoundManager.PlaySeOk();
        // The amount is handed over before OnClick, so the callback sees the final value.
        m_ExCallback(m_InvestValue);
        OnClick(1);
    }


    /// <summary>
    /// 投資数値関連をリセット
    /// </summary>
    public void SliderInitialize()
    {
        // 所持経済力⇔最大投資数の小さいほうを投資最大数
        int _MyPoint = SingletonMonoBehaviour<PlayerManager>.Instance.GetMyData().GetBp();
        int _MaxPoint = m_GardenObjectData.m_NeedExp;
        // Takes the smaller value; for example, with Bp 500 and NeedExp 300 the cap is 300, and
        // with Bp 120 it is 120.
        m_MaxInvestValue = _MyPoint > _MaxPoint ? _MaxPoint : _MyPoint;

        // A maxed object shows "-" instead of its needed experience.
        OokamiUtil.SetLabelSForDialog(m_LblValueNextExp, m_GardenObjectData.m_MaxLvFlag == true ? "-" : _MaxPoint.ToString() );
        OokamiUtil.SetLabelSForDialog(m_LblValueMinInvest, 0.ToString());
        OokamiUtil.SetLabelSForDialog(m_LblValueMaxInvest, m_MaxInvestValue.ToString());
        OokamiUtil.SetLabelM(m_LblValueCurrentInvest, 0.ToString());

        m_PowerUpSlider.enabled = true;
    }


    /// <summary>
    /// 投資数値を決めるスライダーのロジック
    /// </summary>
    public void SliderUpdate()
    {

        // A sound plays only when the value changes; an unchanged value plays nothing and keeps
        // the stored value.
        if( m_OldliderValue < m_PowerUpSlider.value ) {
            OokamiSoundManager.PlaySeOneShot( eSeId.MyPage_Garden_Composition_Up );
            m_OldliderValue = m_PowerUpSlider.value;
        }
        else if ( m_OldliderValue > m_PowerUpSlider.value ) {
            OokamiSoundManager.PlaySeOneShot( eSeId.MyPage_Garden_Composition_Down );
            m_OldliderValue = m_PowerUpSlider.value;
        }

        // The int cast truncates. With a cap of 300, a slider at 0.55 gives 165 and one at 0.333
        // gives 99, so the full cap is reached only at 1.
        m_InvestValue = (int)( m_MaxInvestValue*m_PowerUpSlider.value );
        OokamiUtil.SetLabelL(m_LblValueCurrentInvest, m_InvestValue.ToString());
    }
} // public class InvestDialog : SubDialog
