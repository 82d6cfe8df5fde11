/*
 * Pool entry wrapping one EffectController. OnStartUse initialises the controller with the use
 * data and plays it, and each _Update returns the entry to the pool through EndUse once IsPlaying
 * reports false. ObjectActive does nothing here.
 */
using UnityEngine;

/// <summary>
/// エフェクトプールコンポーネント.
/// </summary>
public class EffectPoolComponent : PoolComponent {

	[SerializeField]
	protected EffectController m_EffectCtrl;


	void Start() {}

    // 更新処理
    protected override void _Update()
    {
        // エフェクトが終了したらプールに戻します
        if (!IsPlaying())
        {
            EndUse();
        }
    }


    // 使用開始.
	protected override void OnStartUse(object initData)
	{
		m_EffectCtrl.Init(initData);
		m_EffectCtrl.Play();
	}

	/// <summary> エフェクトが再生中か </summary>
	public virtual bool IsPlaying()
	{
		return m_EffectCtrl.IsPlaying();
	}

	public override void SetRenderQueue(int queue)
	{
		m_EffectCtrl.SetRenderQueue(queue);
	}

	public override void ObjectActive(bool active, int index = -1)
	{

	}
}
