/*
 * Animates a mirrored left and right button pair, pushing them outward and widening them in a
 * pulse driven by an angle advanced each frame. Update feeds frame time to OnUpdate, which pauses
 * while play is disabled unless forced.
 */
using UnityEngine;

public class ScrollViewButton : MonoBehaviour
{
	private float m_fDeg;
	[SerializeField]
	private float m_fDist = 250f;
	[SerializeField]
	private UIButton[] m_uiButtons = new UIButton[2];
	private bool m_bPlayEnabled = true;

	private void Start()
	{
	}

	private void Update()
	{
		this.OnUpdate(TimeManager.deltaTime, false);
	}

	public void SetPlayEnabled(bool bEnabled)
	{
		this.m_bPlayEnabled = bEnabled;
	}

	public bool GetPlayEnabled()
	{
		return this.m_bPlayEnabled;
	}

	public void SetButtonEnabled(bool bEnabled)
	{
		int i = 0;
		while (i < 2)
		{
			this.m_uiButtons[i].enabled = bEnabled;
			i++;
		}
	}

	public void SetButtonVisible(bool visibleLeft, bool visibleRight)
	{
		this.m_uiButtons[0].gameObject.SetActive(visibleLeft);
		this.m_uiButtons[1].gameObject.SetActive(visibleRight);
	}

	public void SetDist(float fDist, bool bForceUpdate)
	{
		if (this.m_fDist != fDist || bForceUpdate)
		{
			this.m_fDist = fDist;
			// A zero delta redraws at the new distance without advancing the pulse; bForceUpdate
			// redraws even while play is disabled.
			this.OnUpdate(0f, bForceUpdate);
		}
	}

	private Vector3 GetButtonPos(ScrollViewButton.eButtonKind eKind)
	{
		return this.m_uiButtons[(int) eKind].transform.localPosition;
	}

	private void SetButtonPos(ScrollViewButton.eButtonKind eKind, Vector3 pos)
	{
		this.m_uiButtons[(int) eKind].transform.SetPos(pos);
	}

	private void SetButtonScale(ScrollViewButton.eButtonKind eKind, float fScale)
	{
		this.m_uiButtons[(int) eKind].transform.SetScaleX(fScale);
	}

	private void OnUpdate(float deltaTime, bool bForce = false)
	{
		if (!this.m_bPlayEnabled && !bForce)
		{
			return;
		}
		this.m_fDeg += deltaTime * 280f;
		if (this.m_fDeg >= 360f)
		{
			this.m_fDeg -= 360f;
		}
		// The absolute sine pulses twice per turn; at 280 degrees per second each pulse lasts
		// about 0.64 s and peaks 5 units outward.
		float bobOffset = Mathf.Abs(Mathf.Sin(this.m_fDeg * Mathf.Deg2Rad)) * 5f;
		Vector3 buttonPos = this.GetButtonPos(ScrollViewButton.eButtonKind.Left);
		buttonPos.x = -this.m_fDist - bobOffset;
		this.SetButtonPos(ScrollViewButton.eButtonKind.Left, buttonPos);
		buttonPos = this.GetButtonPos(ScrollViewButton.eButtonKind.Right);
		buttonPos.x = this.m_fDist + bobOffset;
		this.SetButtonPos(ScrollViewButton.eButtonKind.Right, buttonPos);
		// Scale runs from 0.85 to 1.0 in step with the offset, on the x axis only.
		float scale = Mathf.Abs(Mathf.Sin(this.m_fDeg * Mathf.Deg2Rad)) * 0.15f + 0.85f;
		this.SetButtonScale(ScrollViewButton.eButtonKind.Left, scale);
		this.SetButtonScale(ScrollViewButton.eButtonKind.Right, scale);
	}

	private enum eButtonKind
	{
		Left,
		Right,
		Num
	}
}
