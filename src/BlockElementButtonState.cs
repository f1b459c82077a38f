/*
 * Two button states, UP and DOWN; UP is zero, the default.
 */
using UnityEngine;

public enum BlockElementButtonState
{
	UP,
	DOWN
}
