using UnityEngine;

/// <summary>
/// Two slide axes; Vertical is zero, so unset values read Vertical.
/// </summary>
public enum SlideDirection
{
	Vertical,
	Horizontal
}
