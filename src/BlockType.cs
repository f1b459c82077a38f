/*
 * Five block kinds; an unassigned BlockType field holds STANDARD by default.
 */
using UnityEngine;

public enum BlockType
{
	STANDARD,
	WHITE,
	OBSTACLE,
	RAINBOW,
	BARRIER
}
