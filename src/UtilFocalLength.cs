/*
 * On enable, places each listed camera so that the standard object's x scale spans the screen
 * width, tilts it about the object's bottom edge, and records the resulting pose in
 * QuestEnvironment. With several cameras, the last camera's pose is the one left stored.
 */
using UnityEngine;
using System;

public class UtilFocalLength : MonoBehaviour
{
	[SerializeField]
	private Camera[] m_Cameras;			// カメラ
	[SerializeField]
	private GameObject m_StandardObject;
	
	private void OnEnable()
	{
		foreach( Camera camera in m_Cameras )
		{
			float fFocalLength = GetFocalLength( camera.fieldOfView, m_StandardObject.transform.localScale.x );
			double angle = camera.fieldOfView / 2f * Math.PI /180;
			// Reads the camera's local z before the position below is written.
			double offset = (fFocalLength + camera.transform.localPosition.z)*Math.Tan(angle);
			
			camera.transform.position = new Vector3( camera.transform.transform.position.x, camera.transform.transform.position.y + (float)offset, - fFocalLength );
			Vector3 vcCenter = new Vector3( m_StandardObject.transform.position.x, m_StandardObject.transform.position.y - m_StandardObject.transform.localScale.y / 2 , m_StandardObject.transform.position.z );
			// Tilts the camera by 59 degrees about this component's right axis, pivoting on the
			// object's bottom edge.
			camera.transform.RotateAround( vcCenter, transform.right, -59 );
			
			SingletonMonoBehaviour<QuestEnvironment>.Instance.InitCameraPos = camera.transform.position;
			SingletonMonoBehaviour<QuestEnvironment>.Instance.InitCameraAngle = camera.transform.eulerAngles;
			SingletonMonoBehaviour<QuestEnvironment>.Instance.InitCameraScale = camera.transform.localScale;
		}
	}
	
	private float CalcOffset( float fov, float focalLength )
	{
		float angle = fov / 2 * Mathf.Deg2Rad;
		float tan = Mathf.Tan(angle);
		return focalLength * tan * ((float)Screen.height / (float)Screen.width);
	}
	
	/// <summary>
	/// 焦点距離を取得する
	/// </summary>
	/// <param name="fov"> カメラの視野角 </param>
	/// <param name="aperture"> 奥行の幅 </param>
	private float GetFocalLength( float fov, float aperture )
	{
		float angle     = fov / 2f * Mathf.Deg2Rad;
		// Equals aperture / (2·tan(fov/2)) times height/width; with Unity's vertical fieldOfView
		// the visible width at that distance is exactly aperture, e.g. fov 60, aperture 10 and a
		// 1080x1920 screen give 8.66 × 1.778 ≈ 15.4.
		float fLength   = 0.5f / ( Mathf.Tan(angle) / aperture );
		
		fLength = fLength * ((float)Screen.height / (float)Screen.width);
		
		return fLength;
	}
}
