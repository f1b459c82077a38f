/*
 * Two game modes; a default-initialized GameMode value is GAME_MODE_1.
 */
using UnityEngine;

public enum GameMode
{
	GAME_MODE_1,
	GAME_MODE_2
}
