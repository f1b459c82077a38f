/*
 * Names the eight mouse event strings, down, up, click and move for the left and right buttons,
 * and gathers all of them in MOUSE_INPUT_LIST so callers can iterate every mouse event type.
 */
using UnityEngine;

public static class MouseInput {
	/// <summary>
	/// Constants resolve at compile time, so the array can list them before their declarations.
	/// </summary>
	public static string[] MOUSE_INPUT_LIST = new string[] { 
		
		MouseInput.BUTTON_DOWN_LEFT,
		MouseInput.BUTTON_UP_LEFT,
		MouseInput.BUTTON_CLICK_LEFT,
		MouseInput.BUTTON_MOVE_LEFT,
		
		MouseInput.BUTTON_DOWN_RIGHT,
		MouseInput.BUTTON_UP_RIGHT,
		MouseInput.BUTTON_CLICK_RIGHT,
		MouseInput.BUTTON_MOVE_RIGHT		
	
	};
	public const string BUTTON_DOWN_LEFT = "MOUSE_DOWN_LEFT";
	public const string BUTTON_UP_LEFT = "MOUSE_UP_LEFT";
	public const string BUTTON_CLICK_LEFT = "MOUSE_CLICK_LEFT";
	public const string BUTTON_MOVE_LEFT = "MOUSE_LEFT_BUTTON_MOVE";
	public const string BUTTON_DOWN_RIGHT = "MOUSE_DOWN_RIGHT";
	public const string BUTTON_UP_RIGHT = "MOUSE_UP_RIGHT";
	public const string BUTTON_CLICK_RIGHT = "MOUSE_CLICK_RIGHT";
	public const string BUTTON_MOVE_RIGHT =  "MOUSE_RIGHT_BUTTON_MOVE";
}
