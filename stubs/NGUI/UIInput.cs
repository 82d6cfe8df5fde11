// Stand-in for NGUI's UIInput: a text field. It keeps its value (cut to characterLimit), shows it on its label
// (the default text while empty), and runs onChange when the value changes.
using System.Collections.Generic;
using UnityEngine;

public class UIInput : MonoBehaviour
{
	public enum KeyboardType { Default, ASCIICapable, NumbersAndPunctuation, URL, NumberPad, PhonePad, NamePhonePad, EmailAddress }

	/// <summary>The input whose onChange list is running.</summary>
	public static UIInput current;

	/// <summary>The input that has the keyboard.</summary>
	public static UIInput selection;

	public UILabel label;

	public KeyboardType keyboardType = KeyboardType.Default;

	/// <summary>Most characters the value may hold (0 or less: no limit).</summary>
	public int characterLimit = 0;

	public List<EventDelegate> onChange = new List<EventDelegate>();

	[SerializeField] protected string mValue = "";
	[SerializeField] protected string mDefaultText = "";

	public string value
	{
		get { return mValue; }
		set
		{
			string v = value ?? "";
			if( characterLimit > 0 && v.Length > characterLimit ) v = v.Substring( 0, characterLimit );
			if( mValue == v ) {
				UpdateLabel();
				return;
			}
			mValue = v;
			UpdateLabel();
			if( current != null ) return;
			current = this;
			try {
				EventDelegate.Execute( onChange );
			} finally {
				current = null;
			}
		}
	}

	/// <summary>The text shown while the value is empty.</summary>
	public string defaultText
	{
		get { return mDefaultText; }
		set { mDefaultText = value ?? ""; UpdateLabel(); }
	}

	public bool isSelected
	{
		get { return selection == this; }
		set
		{
			if( value ) selection = this;
			else if( selection == this ) selection = null;
		}
	}

	void UpdateLabel()
	{
		if( label != null ) label.text = string.IsNullOrEmpty( mValue ) ? mDefaultText : mValue;
	}
}
