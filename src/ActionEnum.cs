/*
 * Game event codes with fixed values from 0 to 8, grouped as game, block and slide events.
 */
using UnityEngine;

public enum ActionEnum
{
	NULL = 0,
	PREGAME_STARTED = 1,
	GAME_STARTED = 2,
	GAME_OVER = 3,
	
	BLOCK_FILL = 4,
	BLOCK_LEVEL_UP = 5,
	BLOCK_ERASED = 6,
	
	SLIDE_STARTED = 7,
	SLIDE_FINISHED = 8
}
