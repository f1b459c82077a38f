/*
 * Four block element states; PREPARING is zero, so it is the default.
 */
using UnityEngine;

public enum BlockElementState
{
	PREPARING,
	EMPTY,
	PASSIVE,
	ACTIVE
}
