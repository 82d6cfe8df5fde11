using UnityEngine;

namespace AnimationOrTween
{
	/// <summary>
	/// Direction can specify whether the tween should play forwards, backwards, or if it's a toggle (based on previous state).
	/// </summary>

	public enum Direction
	{
		/// <summary>
		/// Values are signed so a direction can be flipped by negating it; Toggle stays 0.
		/// </summary>
		Reverse	= -1,
		Toggle	= 0,
		Forward	= 1,
	};

	/// <summary>
	/// Whether the target gets disabled once the tween has finished playing in a given direction.
	/// </summary>

	public enum DisableCondition
	{
		/// <summary>
		/// These match the signs in Direction, so a DisableCondition equal to the direction just
		/// played means disable.
		/// </summary>
		DisableAfterReverse	= -1,
		DoNotDisable		= 0,
		DisableAfterForward	= 1,
	};

	/// <summary>
	/// What should happen if the tween component is disabled when this event gets executed?
	/// </summary>

	public enum EnableCondition
	{
		DoNothing		= 0,
		EnableThenPlay	= 1,
		IgnoreDisabledState	= 2,
	};

	/// <summary>
	/// Input event that starts the tween or animation.
	/// </summary>

	public enum Trigger
	{
		OnClick			= 0,
		OnHover			= 1,
		OnPress			= 2,
		OnHoverTrue		= 3,
		OnHoverFalse	= 4,
		OnPressTrue		= 5,
		OnPressFalse	= 6,
		OnActivate		= 7,
		OnActivateTrue	= 8,
		OnActivateFalse	= 9,
		OnDoubleClick	= 10,
		OnSelect		= 11,
		OnSelectTrue	= 12,
		OnSelectFalse	= 13,
	};
}
