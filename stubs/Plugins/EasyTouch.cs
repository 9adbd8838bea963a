// Stand-in for the EasyTouch plugin (EasyJoystick, MovingJoystick, EasyTouch, Gesture): the members
// the game calls, plus host raisers that play a finger's joystick move and swipe.
using System.Collections.Generic;
using UnityEngine;

public class MovingJoystick
{
	public Vector2 joystickAxis;
}

public class EasyJoystick : MonoBehaviour
{
	public enum JoystickAnchor { LowerLeft, LowerRight }
	public delegate void JoystickMoveHandler(MovingJoystick move);
	public delegate void JoystickMoveEndHandler(MovingJoystick move);
	public static event JoystickMoveHandler On_JoystickMove;
	public static event JoystickMoveEndHandler On_JoystickMoveEnd;

	public bool enable = true;
	public bool visible = true;
	public JoystickAnchor JoyAnchor = JoystickAnchor.LowerLeft;

	static List<EasyJoystick> live = new List<EasyJoystick>();

	void OnEnable() { live.Add(this); }
	void OnDisable() { live.Remove(this); }

	// The host's finger: each enabled, shown joystick reports the axis (or the end of the drag).
	public static void RaiseMove(Vector2 axis)
	{
		foreach (EasyJoystick j in live.ToArray())
			if (j != null && j.enable && j.visible && On_JoystickMove != null) On_JoystickMove(new MovingJoystick { joystickAxis = axis });
	}

	public static void RaiseMoveEnd()
	{
		foreach (EasyJoystick j in live.ToArray())
			if (j != null && j.enable && j.visible && On_JoystickMoveEnd != null) On_JoystickMoveEnd(new MovingJoystick { joystickAxis = Vector2.zero });
	}
}

public class Gesture
{
	public EasyTouch.SwipeType swipe;
	public float swipeLength;
	public Vector2 swipeVector;
	public float actionTime;
}

public class EasyTouch : MonoBehaviour
{
	public enum SwipeType { Left, Right, Up, Down }
	public delegate void SwipeStartHandler(Gesture gesture);
	public delegate void SwipeHandler(Gesture gesture);
	public delegate void SwipeEndHandler(Gesture gesture);
	public static event SwipeStartHandler On_SwipeStart;
	public static event SwipeHandler On_Swipe;
	public static event SwipeEndHandler On_SwipeEnd;

	// The host's finger: one swipe of delta (screen units) lasting seconds; start, one move of the
	// whole delta, then the end with the total length and vector.
	public static void RaiseSwipe(Vector2 delta, float seconds)
	{
		SwipeType dir = Mathf.Abs(delta.x) >= Mathf.Abs(delta.y) ? (delta.x < 0 ? SwipeType.Left : SwipeType.Right) : (delta.y < 0 ? SwipeType.Down : SwipeType.Up);
		if (On_SwipeStart != null) On_SwipeStart(new Gesture { swipe = dir });
		if (On_Swipe != null) On_Swipe(new Gesture { swipe = dir, swipeVector = delta, actionTime = seconds });
		if (On_SwipeEnd != null) On_SwipeEnd(new Gesture { swipe = dir, swipeLength = delta.magnitude, swipeVector = delta, actionTime = seconds });
	}
}
