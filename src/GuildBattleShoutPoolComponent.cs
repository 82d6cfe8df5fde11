//==============================================
// ギルド戦用ポップアップ表示
//==============================================
using UnityEngine;

public class GuildBattleShoutPoolComponent : PoolComponent {

	public struct InitData {
		/// <summary>
		/// Chaining this() lets the constructor assign the auto-properties of the struct.
		/// </summary>
		public InitData(string message, long usr_user_id) : this() {
			this.message = message;
			this.usr_user_id = usr_user_id;
		}

		public string message { get; private set; }
		public long usr_user_id { get; private set; }
	}

	[SerializeField] private UISprite m_uiBg;
	[SerializeField] private UILabel m_lblMessage;

	/// <summary>
	/// Counts down in _Update from 1.3 seconds; at zero the tween stops and the object returns to
	/// the pool.
	/// </summary>
	private float m_fLife;				// 残り表示時間
	
	protected override void _Update()
	{
		m_fLife -= TimeManager.deltaTime;
		if( m_fLife <= 0 ){		
			iTween.Stop( gameObject );
			EndUse();			
			return;
		}
	}

	protected override void OnStartUse( object initData )
	{
		InitData data = (InitData)initData;
		m_fLife = 1.3f;

		m_lblMessage.text = data.message;
		
		// Measures the unwrapped text width, then switches to height resizing so the clamped width
		// wraps long text: an 800-wide message becomes 500.
		m_lblMessage.overflowMethod = UILabel.Overflow.ResizeFreely;		//文字列を調査
		int textWidth = (int)(m_lblMessage.drawingDimensions.z - m_lblMessage.drawingDimensions.x);
		m_lblMessage.overflowMethod = UILabel.Overflow.ResizeHeight;
		m_lblMessage.width = System.Math.Max(50, System.Math.Min(textWidth, 500));
		
		m_uiBg.width =	m_lblMessage.width + 120;
		// Line count minus one: a 60-high label with a default font size of 20 gives 2 extra lines
		// and a background 100 high.
		int extraLines = (int)((m_lblMessage.drawingDimensions.w - m_lblMessage.drawingDimensions.y) / m_lblMessage.defaultFontSize) - 1;
		m_uiBg.height =	(int)(m_lblMessage.drawingDimensions.w - m_lblMessage.drawingDimensions.y) + extraLines * 20;
		
		iTween.Stop(gameObject );
		iTween.ShakeRotation(gameObject, iTween.Hash("z", 12, "time", 0.5f));
	}
}
