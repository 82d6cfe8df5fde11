/*
 * Moves a Unity Transform by one frame's step for a chosen kind of movement. Move picks a private
 * helper from the enum value. Most helpers scale the step by speed, TimeManager.deltaTime and the
 * multiplier QuestMain gives for its current SpeedMode, so callers run it once per frame. Move2D
 * is a separate public entry that shifts localPosition instead. Nothing is stored between calls.
 */
using System;
using UnityEngine;

public class UnitMoveController
{
	/// <summary>
	/// None has no case in Move's switch, so it leaves the transform unchanged, as does any value
	/// not matched there.
	/// </summary>
	public enum e_KindMove
	{
		None,
		Right,
		Left,
		Up,
		Down,
		SlipDown,
		ToTarget,
		Near,
		Far,
		Dir
	}

	/// <summary>
	/// Only ToTarget and Dir read target, and only Dir reads angle, which is in degrees.
	/// </summary>
	public static void Move(e_KindMove kindMove, Transform me, float speed, Vector3 target = default(Vector3), float angle = 0f)
	{
		switch (kindMove)
		{
		case e_KindMove.Right:
			Move1(me, speed);
			break;
		case e_KindMove.Left:
			Move2(me, speed);
			break;
		case e_KindMove.Up:
			Move3(me, speed);
			break;
		case e_KindMove.Down:
			Move4(me, speed);
			break;
		case e_KindMove.ToTarget:
			Move5(me, speed, target);
			break;
		case e_KindMove.Dir:
			Move6(me, speed, angle, target);
			break;
		case e_KindMove.SlipDown:
			Move7(me, speed);
			break;
		case e_KindMove.Near:
			Move8(me, speed);
			break;
		case e_KindMove.Far:
			Move9(me, speed);
			break;
		}
	}

	private static void Move1(Transform me, float speed)
	{
		// With speed 2, deltaTime 0.016 and a multiplier of 1, x grows by 0.032 on this call.
		me.transform.position = new Vector3(me.transform.position.x + speed * TimeManager.deltaTime * SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode), me.transform.position.y, me.transform.position.z);
	}

	private static void Move2(Transform me, float speed)
	{
		me.transform.position = new Vector3(me.transform.position.x - speed * TimeManager.deltaTime * SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode), me.transform.position.y, me.transform.position.z);
	}

	private static void Move3(Transform me, float speed)
	{
		me.transform.position = new Vector3(me.transform.position.x, me.transform.position.y + speed * TimeManager.deltaTime * SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode), me.transform.position.z);
	}

	private static void Move4(Transform me, float speed)
	{
		me.transform.position = new Vector3(me.transform.position.x, me.transform.position.y - speed * TimeManager.deltaTime * SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode), me.transform.position.z);
	}

	private static void Move5(Transform me, float speed, Vector3 target)
	{
		// UtilCalc.WalkToNearEnemy returns the velocity. Only its x and y are applied, and z is
		// then forced to 0 on every call.
		Vector3 vector = UtilCalc.WalkToNearEnemy(me.transform.position, target, speed);
		me.transform.position = new Vector3(me.transform.position.x + vector.x * TimeManager.deltaTime * SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode), me.transform.position.y + vector.y * TimeManager.deltaTime * SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode), 0f);
	}

	private static void Move6(Transform me, float speed, float angle, Vector3 target)
	{
		Vector3 velocity = Vector3.zero;
		// This converts degrees to radians. An angle of 90 gives a cosine near 0 and a sine of 1,
		// so the step points straight up along y.
		float radians = angle * 3.1415925f / 180f;
		velocity.x = (float)((double)speed * Math.Cos(radians));
		velocity.y = (float)((double)speed * Math.Sin(radians));
		// The new position is built from target, not from the transform's current position, so the
		// result is target plus one frame's step, with z taken from target.
		me.transform.position = new Vector3(target.x + velocity.x * TimeManager.deltaTime * SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode), target.y + velocity.y * TimeManager.deltaTime * SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode), target.z);
	}

	private static void Move7(Transform me, float speed)
	{
		// Unlike the other helpers, this step leaves out the SpeedMode multiplier, so the quest
		// speed setting does not change it.
		me.transform.position = new Vector3(me.transform.position.x, me.transform.position.y - speed * TimeManager.deltaTime, me.transform.position.z);
	}

	public static void Move2D(Transform me, float speed, Vector3 target)
	{
		// The x and y of target act as a per-second velocity in local space. z keeps its current
		// local value.
		me.transform.localPosition = new Vector3(me.transform.localPosition.x + target.x * TimeManager.deltaTime * SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode), me.transform.localPosition.y + target.y * TimeManager.deltaTime * SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode), me.transform.localPosition.z);
	}

	private static void Move8(Transform me, float speed)
	{
		// Near lowers z by one frame's step.
		me.transform.position = new Vector3(me.transform.position.x, me.transform.position.y, me.transform.position.z - speed * TimeManager.deltaTime * SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode));
	}

	private static void Move9(Transform me, float speed)
	{
		// Far raises z by one frame's step, the reverse of Near.
		me.transform.position = new Vector3(me.transform.position.x, me.transform.position.y, me.transform.position.z + speed * TimeManager.deltaTime * SingletonMonoBehaviour<QuestMain>.Instance.GetSpeedParam(SingletonMonoBehaviour<QuestMain>.Instance.SpeedMode));
	}
}
