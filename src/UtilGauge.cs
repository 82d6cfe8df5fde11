/*
 * Drives a UISlider as the fraction now / max. It can jump straight to a value or animate toward
 * one with iTween. During a tween, MoveValue and CompValue update nowNum, and moveValue records
 * whether a tween is running so that it can be stopped before the next change.
 */
using UnityEngine;

[RequireComponent (typeof (UISlider))]
public class UtilGauge : MonoBehaviour {
	
	float	maxNum;
	float	nowNum;
	float	tarNum;
	bool	moveValue;

	UISlider	gaugeSlider;
	
	void Awake () {
		maxNum = 0.0f;
		nowNum = 0.0f;
		tarNum = 0.0f;
		moveValue = false;
		gaugeSlider = GetComponent<UISlider>();
	}
	
	void Start () {
	}
	
	void Update () {
	}
	
	/// <summary>
	/// Sets the value at once with no tween; a tween already running is stopped.
	/// </summary>
	public void Initialize( float max, float now ) {
		// Unlike AddValue and SetValue, this takes its values without clamping.
		maxNum = max;
		nowNum = now;
		tarNum = now;
		if( moveValue == true ) {
			iTween.Stop( gameObject );
		}
		moveValue = false;
		CalcValue ();
	}

	/// <summary>
	/// Adds to the target, not to the displayed value, so calls made during a tween accumulate, and
	/// each new tween starts from the current nowNum. E.g. with max 100 and now 80, AddValue(30)
	/// clamps the target to 100 and animates from 80 to 100 over one second.
	/// </summary>
	public void AddValue( float val ) {
		tarNum += val;
		if( tarNum < 0.0f ) {
			tarNum = 0.0f;
		}
		else if( tarNum > maxNum ) {
			tarNum = maxNum;
		}
		if( tarNum != nowNum ) {
			if( moveValue == true ) {
				iTween.Stop( gameObject );
			}
			// iTween calls MoveValue on each update and CompValue at the end by method name, so
			// those private methods must keep their names.
			iTween.ValueTo( gameObject, iTween.Hash( "from", nowNum, "to",tarNum, "time",1.0f, 
			                                         "easeType","easeOutCubic", "loopType", "none", "delay", 0.0f,
			                                         "onupdatetarget", gameObject, "onupdate", "MoveValue",
			                                         "oncompletetarget", gameObject, "oncomplete", "CompValue"));
			moveValue = true;
		}
	}

	public void SetValue( float val ) {
		tarNum = val;
		if( tarNum < 0.0f ) {
			tarNum = 0.0f;
		}
		else if( tarNum > maxNum ) {
			tarNum = maxNum;
		}
		nowNum = tarNum;
		CalcValue();
		// The running tween is stopped so that its next update cannot overwrite the value just
		// set.
		if( moveValue == true ) {
			iTween.Stop( gameObject );
			moveValue = false;
		}
	}

	private void CompValue(  ) {
		moveValue = false;
		nowNum = tarNum;
		CalcValue();
	}

	private void MoveValue( float val ) {
		nowNum = val;
		CalcValue();
	}
	
	private void CalcValue() {
		float quarity = 0.0f;
		// A zero max gives an empty gauge instead of a division by zero; e.g. now 25 with max 100
		// sets the slider to 0.25.
		if( nowNum != 0.0f && maxNum != 0.0f ) {
			quarity = nowNum / maxNum;
		}
		gaugeSlider.value = quarity;
	}

	public float Max {
		get {
			return maxNum;
		}
	}
	public float Now {
		get {
			return nowNum;
		}
	}
	public float Target {
		get {
			return tarNum;
		}
	}
	public bool isMove {
		get {
			return moveValue;
		}
	}
}
