/*
 * Four sides: TOP, LEFT, RIGHT and BOTTOM; TOP is the default value.
 */
using UnityEngine;

public enum LinkPosition
{
	TOP,
	LEFT,
	RIGHT,
	BOTTOM
}
