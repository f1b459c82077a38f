/*
 * Defines the twelve touch and gesture event names and lists all of them in TOUCH_INPUT_LIST,
 * which the manager's Initialize passes to PopulateDictionary.
 */
using UnityEngine;

public static class TouchInput {
	/// <summary>
	/// Constants bind at compile time, so the array may refer to them before they are declared.
	/// </summary>
	public static string[] TOUCH_INPUT_LIST = new string[] { 
		TouchInput.DOWN,
		TouchInput.UP,
		TouchInput.TAP,
		TouchInput.MOVE,
		TouchInput.HOLD,
		TouchInput.ZOOM,
		TouchInput.ZOOM_IN,
		TouchInput.ZOOM_OUT,
		TouchInput.DOUBLE_FINGER_TAP,
		TouchInput.DOUBLE_FINGER_HOLD,
		TouchInput.DOUBLE_MOVE,
		TouchInput.DOUBLE_MOVE_PARALLEL
	};
	public const string DOWN = "TOUCH_DOWN";
	public const string UP = "TOUCH_UP";
	public const string TAP = "TOUCH_TAP";
	public const string MOVE = "TOUCH_MOVE";
	public const string HOLD = "TOUCH_HOLD";
	/// <summary>
	/// A GestureData of this type, or of the three other double-finger types, is capped at two
	/// touches.
	/// </summary>
	public const string DOUBLE_FINGER_TAP = "DOUBLE_FINGER_TAP";
	public const string DOUBLE_FINGER_HOLD = "DOUBLE_FINGER_HOLD";
	public const string ZOOM = "ZOOM";
	public const string ZOOM_IN = "ZOOM_IN";
	public const string ZOOM_OUT = "ZOOM_OUT";
	public const string DOUBLE_MOVE = "DOUBLE_MOVE";
	public const string DOUBLE_MOVE_PARALLEL = "DOUBLE_MOVE_PARALLEL";
}
