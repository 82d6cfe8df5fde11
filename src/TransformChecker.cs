/*
 * Lets the inspector field m_TargetFromTrans act as this object's summed local offset from
 * m_TargetObject, in edit mode as well as play mode. When the target changes, Initialize
 * recomputes that sum, and every Update then moves this object by the change in the field since
 * the last frame.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class TransformChecker : MonoBehaviour
{
	private GameObject m_TargetObjectTemp;
	public GameObject m_TargetObject;
	
	private Vector3 m_TargetFromTransTemp;
	public Vector3 m_TargetFromTrans;
	
	private List< GameObject > m_CalcPosList;

	private void Awake()
	{
	}
	// Use this for initialization
	void Start ()
	{
		//どっからの親達かの計算方法
		m_CalcPosList = new List< GameObject >();
	}
	
	// Update is called once per frame
	void Update()
	{
		if( m_TargetObjectTemp != m_TargetObject )
		{
			Initialize();
		}
		
		//Sceneにあると実行中なので毎フレーム行う
		Vector3 trans = this.gameObject.transform.localPosition;
		// Only the change is applied: editing the field from (1,0,0) to (3,0,0) shifts the local
		// position by (2,0,0).
		trans += m_TargetFromTrans - m_TargetFromTransTemp;
		this.gameObject.transform.localPosition = trans;

		//変換
		m_TargetObjectTemp = m_TargetObject; 
		m_TargetFromTransTemp = m_TargetFromTrans; 
	}
	
	private void Initialize()
	{
		m_CalcPosList.Clear();
		
		if (!m_TargetObject)
		{
			return;
		}
		
		//計算対象の一番上のGameObjもチェック
		GameObject currObj = this.gameObject;
		while( true )
		{
			// If the root is reached without meeting the target, the list is emptied and the sum
			// becomes zero.
			if (!currObj.transform.parent)
			{
				//見つからなかったので、終了
				m_CalcPosList.Clear();
				break;
			}
			//足さないオブジェクトから（含む）一階層上のオブジェクトまでを計算対象にする
			m_CalcPosList.Add( currObj );
			
			currObj = currObj.transform.parent.gameObject;
			
			if (currObj == m_TargetObject )
			{
				break;
			}
		}
		
		m_TargetFromTrans = Vector3.zero;
		foreach( GameObject o in m_CalcPosList )
		{
			m_TargetFromTrans += o.transform.localPosition;
		}
		
		// Syncing the previous value here keeps the recomputed sum from moving the object in the
		// same Update.
		m_TargetFromTransTemp = m_TargetFromTrans; 
	}

}
