/*
 * Four build kinds; Debug is the zero value and so the default.
 */
using UnityEngine;

public enum GameBuild
{
	Debug,
	Testing,
	Release,
	BEGINNER
}
