using UnityEngine;

/// <summary>
/// Four touch directions; NONE is zero, the default when nothing is assigned.
/// </summary>
public enum TouchDirection
{
	NONE,
	PARALLEL,
	CONVERGE,
	DIVERGE
}
